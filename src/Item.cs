using Unity.Entities;
using Unity.Mathematics;

/// <summary>
/// A map item, kept in Map.ItemData by the same int index as the other cell data.
/// </summary>
public struct Item
{
    public int Index;
    public Entity entity;
    public float3 Pos;
}
