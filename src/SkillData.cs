/*
 * Plain skill definition. Its name and text dictionaries are reference types, so copies of the
 * struct share them. The numeric fields give lifetime, attack power and area.
 */
using System.Collections.Generic;
using UnityEngine;

public struct SkillData
{
    public string SkillID;           // ID
    public int Version;              // 版本
    public Dictionary<string, string> SkillName;        // 角色名字，以本语言为key
    public Dictionary<string, string> SkillText;        // 角色介绍，以本语言为key
    public float LifeTime;           // 法术有效时间
    public float Atk;                // 法术攻击力
    public float Zone;               // 法术范围
    public MagicType MType;                    // 法术类型
    public ApplyType ApplyType;      // 作用范围
}
