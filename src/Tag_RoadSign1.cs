using Unity.Entities;

// 标记为路牌
public struct Tag_RoadSign1 : IComponentData
{
}
