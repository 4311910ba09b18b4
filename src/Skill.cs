/*
 * Skill instance: index, its SkillData, a lifetime counter and a position.
 */
using UnityEngine;

public struct Skill
{
    public int Index;
    public SkillData Data;          // spell
    public float curLifeTime;
    public Vector3 pos;
}
