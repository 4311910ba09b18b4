/*
 * Effect kinds plus a per-entity effect component. VFXType values run 0 to 7 in declaration order,
 * so Dead_A is 6, and reordering entries changes every later value.
 */
using Unity.Entities;
using UnityEngine;

public enum VFXType         // 需要一一对应预制数组位置
{
    RoleInit_Player,        // 角色出生特效（Player)
    RoleInit_Enemy,         // 角色出生特效（Enemy)
    BulletTail,             // 尾追弹弹尾
    Once,                   // 一次性的表现
    Atk_A,                  // 攻击特效
    Atk_B,                  // 攻击特效
    Dead_A,                 // 死亡特效
    Dead_B,                 // 死亡特效
}

[GenerateAuthoringComponent]
public struct VFXData : IComponentData
{
    public VFXType type;
    /// <summary>
    /// These fields are hidden from the Inspector, so authoring exposes only the effect type.
    /// </summary>
    [HideInInspector]
    public bool IsInited;
    [HideInInspector]
    public float scale;
}
