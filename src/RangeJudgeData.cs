/*
 * Per-entity range check component. It holds flags about targeting, a three-level range result
 * ordered Out, InEye and InAtk, and the current target's entity and position.
 */
using Unity.Entities;
using Unity.Mathematics;

public struct RangeJudgeData : IComponentData
{
    public ActionType AType;

    // 其他角色是否可以锁定
    public bool OpenFind;

    // 能否被发现（影响类似隐身等效果)
    public bool CanbeFound;

    // 距离判定结果（等距离判定和扇形检测同时成立，则为攻击距离，其次为简单距离能见判定结果。最后为不可见范围
    public RangeType Type;



    public Entity TargetEntity;
    public float3 TargetPos;
}

public enum RangeType
{
    Out,
    InEye,
    InAtk
}
