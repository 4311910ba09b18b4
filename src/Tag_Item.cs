using Unity.Entities;

// 标记为道具
public struct Tag_Item : IComponentData
{
}
