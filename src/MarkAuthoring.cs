/*
 * Authoring-enabled component holding one entity reference named Shadow.
 */
using Unity.Entities;

// 标记脚本
[GenerateAuthoringComponent]
public struct MarkAuthoring : IComponentData
{
    public Entity Shadow;
}
