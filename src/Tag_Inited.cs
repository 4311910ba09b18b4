using Unity.Entities;

// 标记为已初始化
public struct Tag_Inited : IComponentData
{
}
