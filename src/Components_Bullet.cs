/*
 * Two ECS components for projectiles. BulletSpawnerData describes an emission with a count Num, a
 * Gap value, start and end points and a rotation. BulletData holds one bullet's origin and target
 * entities, positions, stats and three time values.
 */
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;

/// <summary>
/// 子弹数据
/// </summary>
public struct BulletData : IComponentData
{
    public AtkType AType;
    public BulletMoveType BType;
    /// <summary>
    /// FixedString32 keeps the effect names unmanaged so the struct can be an IComponentData; a
    /// name must fit in its 29 UTF-8 bytes.
    /// </summary>
    public FixedString32 BulletVFX;
    public FixedString32 HitVFX;
    public float HitScale;
    public float HitRot;
    public float HitZone;
    public float ShootRot;
    public POR Por;
    public Entity Or;
    public Entity Target;
    public float3 OrgPos;
    public float3 TargetPos;
    public float Atk;
    public float MoveSd;
    public float Crt;
    public float MaxTime;
    public float Targetime;
    public float curTime;
}

/// <summary>
/// 子弹生成数据
/// </summary>
public struct BulletSpawnerData : IComponentData
{
    public AtkType Type;
    public BulletMoveType BType;
    public FixedString32 BulletVFX;
    public FixedString32 HitVFX;
    public int Num;
    public float Gap;
    public float MaxTime;
    public float TargetTime;
    public POR Por;
    public Entity OrEntity;
    public Entity TargetEntity;
    public float3 StartPos;
    public float3 EndPos;
    public quaternion Rot;
    public float Atk;
    public float MoveSd;
    public float Crt;
}
