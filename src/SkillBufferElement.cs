/*
 * Authoring-enabled int buffer keeping up to ten elements inside the chunk.
 */
using Unity.Entities;
using UnityEngine;

[GenerateAuthoringComponent]
[InternalBufferCapacity(10)]
public struct SkillBufferElement : IBufferElementData
{
    public int Value;
}
