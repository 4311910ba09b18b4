using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

/// <summary>
/// Authoring-time stats that seed RoleData; HP here becomes both MaxHP and HP.
/// </summary>
[GenerateAuthoringComponent]
public struct RoleParam : IComponentData
{
    // 角色类型
    public FixedString32 RType;
    // 角色阵营
    public POR Por;
    // 最大HP
    public float HP;
    // 防御
    public float Def;
    // 攻击力
    public float Atk;
    // 攻击速度
    public float AtkSd;
    // 移动速度
    public float MoveSd;
    // 可视距离
    public float EyeRange;
    // 攻击范围
    public float AtkRange;
    // 暴击概率
    public float Crt;
    // 子弹类型
    public AtkType bulletType;
    // 子弹间隔
    public float shootGap;
    // 初始子弹延时
    public float shootDelay;

    // 建筑标记
    public bool isBuild;
    /// <summary>
    /// Level 0 means a role, as in RoleData.
    /// </summary>
    public int level;
    public BuildType BType;
}
