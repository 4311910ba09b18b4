using Unity.Entities;

// 标记为角色
public struct Tag_Role : IComponentData
{
}
