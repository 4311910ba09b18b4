using Unity.Entities;

// 标记为玩家
public struct Tag_Player : IComponentData
{
}
