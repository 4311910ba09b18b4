/*
 * Authoring-enabled component linking to a parent entity, with timer, progress, original scale and
 * offset.
 */
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

[GenerateAuthoringComponent]
public struct HpData : IComponentData
{
    public Entity parentEntity;
    public float curTime;
    public float curProgress;
    public float3 orgScale;
    public float3 offsetPos;
}
