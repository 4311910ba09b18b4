using Unity.Entities;

// 标记为建筑武器
public struct Tag_Build_weapon : IComponentData
{
}
