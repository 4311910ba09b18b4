using Unity.Entities;

// 标记为技能
public struct Tag_Skill : IComponentData
{
}
