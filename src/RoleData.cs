using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

/// <summary>
/// Runtime state of a unit or a building; isBuild and level tell which it is.
/// </summary>
public struct RoleData : IComponentData
{
    // 角色类型
    public FixedString32 RType;
    // 预制数组索引
    public int PrefIndex;
    // 角色阵营
    public POR Por;
    // 行走路点
    public int WaypointIndex;
    // 下一点位置
    public float3 NextWPPos;
    // 原点位置
    public float3 OrgPos;
    // 自带调整位置
    public float3 WPOffset;
    // 随机路线偏移
    public float3 WPOffsetR;
    // 角色缩放比例
    public float Scale;
    // 角色模型大小
    public float3 Size;
    // 最大HP
    public float MaxHP;
    // 当前HP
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
    public AtkType AtkType;
    // 子弹间隔
    public float shootGap;
    // 初始子弹延时
    public float shootDelay;
    // 是否开启阴影 有些单位不带阴影
    public bool IsOpenShadow;
    // 阴影的缩放值
    public float ShadowScale;
    // 阴影偏移位置
    public float3 ShadowOffset;
    // 角色状态
    public RoleState State;
    // 角色移除时间
    public float RemoveTime;
    // 是否通关
    public bool IsEnd;
    // 当前攻击时间
    public float shootTime;
    // 可以攻击的子弹数
    public float shootCount;
    // 主线路索引值
    public int RoadIndex;
    // 分叉几率
    public FixedString32 RoadForkRandom_Enemy;
    // 子弹类型
    public ActionType actionType;

    /// <summary>
    /// With level 0 the record is a role, so the building fields below are not used.
    /// </summary>
    public bool isBuild;
    // 等级0 是角色 不是建筑
    public int level;

    // 1. 初始化类型的建筑块
    public BuildType BType;
    public FixedString32 BTypeStr;
    // 2. level1,2 的建筑块，表现为三角和方
    public FixedString32 BTypeStr1;
    public FixedString32 BTypeStr2;
    /// <summary>
    /// Entities for the level 0, 1 and 2 models, which line up with BTypeStr, BTypeStr1 and
    /// BTypeStr2.
    /// </summary>
    public Entity PreEnetity;
    public Entity PreEnetity1;
    public Entity PreEnetity2;
    // 底座类型
    public MapBlockType BBaseType;
    //动画速率
    public float AnimSpeedScale;
}
