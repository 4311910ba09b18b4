/// <summary>
/// The order of the values is their int value; reordering changes any saved or serialized number.
/// </summary>
public enum ActionType
{
    Forward,    // 只能向前
    Patrol,     // 自由巡逻
    HalfFixed,  // 以pref预制点为原点的半径为MoveSpeed的半圆内巡逻。区域内来回巡逻
    FullFixed,  // 以本位中心点为原点的，半径为MoveSpeed的圆内巡逻。区域内巡逻
}

public enum ApplyType
{
    //暂时废除
    OneSelf, //自身
    Team,    //自己队伍
    TeamItem,//队伍资源
    TeamAll,//大本
    Enemy,   //敌方队伍
    EnemyItem,//敌方队伍
    EnemyAll,//敌方大本
    //使用
    AllItem,//地图资源
    AllRole,//所有角色
    All//所有
}

public enum AtkType
{
    Neer_Single,//近战-单体
    Neer_Zone,  //近战-群体
    Far_Single, //远程-单体
    Far_Zone,    //远程-群体
    Magic       //特殊-魔法--单体
}

public enum BuildLevel
{
    L1,
    L2,
    L3,
    L4,
    L5,
}

/// <summary>
/// Null is value 0, so a BuildType left unset means no building.
/// </summary>
public enum BuildType
{
    Null,
    PlayerBuild_Castle1,
    EnemyBuild_Castle1Normal,
    EnemyBuild_Castle1Boss,
    Tower_Crystal,
    Tower_Arrow,
    Tower_Artillery,
    Tower_Electric,
    Tower_RandomBarracks,
    Tower_SlimeBarracks,
    Tower_GoblinBarracks,
    Tower_Poison,
}

/// <summary>
/// none is 0, the default for a bullet whose move type was never set.
/// </summary>
public enum BulletMoveType
{
    none,
    line,
    parabola,
    magic,
}
