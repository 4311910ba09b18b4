using Unity.Entities;

// 标记为等待移除
public struct Tag_Remove : IComponentData
{
}
