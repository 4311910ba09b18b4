/*
 * Dynamic int buffer keeping up to eight elements inside the chunk.
 */
using Unity.Entities;

// int类型缓存数组
[InternalBufferCapacity(8)]
public struct IntBufferElement : IBufferElementData
{
    public int Value;
}
