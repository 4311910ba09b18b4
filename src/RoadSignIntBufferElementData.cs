/*
 * Int buffer keeping up to four entries inside the chunk.
 */
using Unity.Entities;

// 指定路标转向索引的缓冲区数据
[InternalBufferCapacity(4)]
public struct RoadSignIntBufferElementData : IBufferElementData
{
    public int Value;
}
