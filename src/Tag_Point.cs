using Unity.Entities;

// 标记为路点
public struct Tag_Point : IComponentData
{
}
