/*
 * Single 3D position wrapped as a blittable struct for blob arrays.
 */
using Unity.Entities;
using Unity.Mathematics;
public struct WayPoint
{
    public float3 pos;
}
