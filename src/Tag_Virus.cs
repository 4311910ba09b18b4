using Unity.Entities;

// 标记为病毒
public struct Tag_Virus : IComponentData
{
}
