using Unity.Entities;

// 标记为武器
public struct Tag_Weapon : IComponentData
{
}
