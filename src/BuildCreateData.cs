/*
 * Plain record for one building to spawn: indices, entity, transform values, size and RoleData.
 */
using Unity.Entities;
using Unity.Mathematics;

/// <summary>
/// 建筑生成数据
/// </summary>
public struct BuildCreateData
{
    public int Index;
    public Entity entity;
    public int BuildTypeIndex;
    public float3 Pos;
    public float Rot;
    public float Scale;
    public float3 Size;
    public RoleData Param;
}
