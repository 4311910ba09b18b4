/*
 * Buffer of fixed-size strings, keeping up to ten inside the chunk.
 */
using Unity.Entities;
using Unity.Collections;

// string类型缓存数组
[InternalBufferCapacity(10)]
public struct StringBufferElement : IBufferElementData
{
    public FixedString32 Value;
}
