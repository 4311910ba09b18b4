/*
 * Declares the data shapes for cards and for one physics swap. It covers string-keyed card group
 * dictionaries, a card library made of one card dictionary and six string lists, card effect
 * records with two float values, and enums for group, effect and card kinds. ChangeMotionType is
 * the only ECS component here; it holds three entity references, physics state and two timers.
 * There are no methods, so all behaviour lives in the code that fills these.
 */
using System;
using System.Collections.Generic;
using Unity.Entities;

/// <summary>
/// ##需要根据不同情况，要保留一份用于生成的offly数据
/// 
/// ##调用步骤
/// #在主场景中创建配置实体： 创建Camp-阵营数据，创建MapCreate-地图生成所需信息，Role-布局数据
/// #在ES中,生成Map数据和所有道具数据
/// </summary>

/// <summary>
/// 卡牌组合-静态
/// 他是从Resoure/MyData/Cards下的json文件生成的,
/// 在MyC.Data中常驻，游戏中切换场景是不会释放的
/// </summary>
public struct CardGroupLib
{
    /// <summary>
    /// CardGroupLib and CardLib are plain structs, not IComponentData, so they can hold managed
    /// Dictionary and List fields that an unmanaged ECS component cannot. Copying either struct
    /// copies only the references, so every copy shares the same collections.
    /// </summary>
    public string CVersion;
    //预配置卡组
    public Dictionary<string, CardGroup> PrefLib_Player;
    public Dictionary<string, CardGroup> PrefLib_Enemy;
    public Dictionary<string, CardGroup> CustomLib_Player;
}
/// <summary>
/// 卡牌内容（游戏开始时，将CardLib加入到）
/// </summary>
public struct CardLib
{
    public int Version;
    public Dictionary<string, Card> TotalLib;
    public List<string> RoleLib;
    public List<string> MagicLib;
    public List<string> PowerLib;
    public List<string> NormalLib;
    public List<string> SPLib;
    public List<string> MixLib;
}
public struct CardData
{
    public CardDataType Type;
    public int id;
    public float value1;
    public float value2;
}

public enum CardGroupType
{
    Custom,
    Pref,
}

public enum CGType
{
    PlayerPref,
    EnemyPref,
    CustomPref,
}

public enum CardDataType
{
    ResendCard, //刷新牌库 RL--Reload
    TakeOneCard,//直接摸一张牌 TD -TakeDaw

    //非角色
    Power = 2,     //补充cost成本
    /// <summary>
    /// Power is pinned to 2 and the later members count on from it, so PowerMaxNum is 3 and
    /// MoveSpeed is 11. ResendCard (0) and TakeOneCard (1) are the only values below 2.
    /// </summary>
    PowerMaxNum,//增加上限成本数量
    PowerResume,//增加成本恢复速度
    HP, //血量
    Damage, //伤害
    Defense, //防御
    AttackRange,//攻击范围
    AttackSpeed, //攻击速度
    CritRate,//暴击率
    MoveSpeed,//移动速度

    
}

public enum CardType
{
    Role,//角色
    Magic,//魔法
    Hero,//预配置（Boss）
    Normal,//增幅-泛用
    SP,//增幅-特殊
    Tower,//塔-后续用于自建塔
}
public struct CardResult
{
    public string CID;
    public CounterCheckType checkType;
}
public struct CardRoleData
{
    public string CID;
    public POR Por;
    public Unity.Mathematics.float3 Pos;
    public float Rot;
}

public struct ChangeMotionType : IComponentData
{
    public Entity EntityDynamic;
    public Entity EntityKinematic;
    public Entity EntityStatic;
    public Unity.Physics.PhysicsCollider DynamicCollider;
    public Unity.Physics.PhysicsMass DynamicMass;
    public Unity.Physics.PhysicsVelocity DynamicVelocity;
    public float TimeToSwap;

    /// <summary>
    /// Internal, so unlike the other fields only code in the same assembly can set LocalTime.
    /// </summary>
    internal float LocalTime;
    public Unity.Physics.Authoring.BodyMotionType MotionType;
}
