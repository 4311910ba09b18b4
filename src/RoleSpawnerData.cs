/*
 * Spawn component: source entity, RoleData to apply, spawn mode, a 2D zone, position, rotation,
 * count and time gap.
 */
using Unity.Entities;
using Unity.Mathematics;

// 用于 SpawnerSystem
public struct RoleSpawnerData : IComponentData
{
    public Entity PrefEntity;
    public RoleData RParam;
    public SpawnerType spawnerType;
    public float2 Zone;
    public float3 Pos;
    public float Rot;
    public int Num;
    public float TimeGap;
}
