/*
 * Plain record of a placed road sign: grid index, entity, transform values and type index.
 */
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

public struct RoadSign
{
    public int Index;
    public Entity entity;
    public float3 XYZIndex;
    public float3 Pos;
    public float Rot;
    public float Scale;
    public int RoadSignTypeIndex;
}
