/*
 * Authoring-enabled component with a single entity reference named Shadow.
 */
using Unity.Entities;

// 标记脚本
[GenerateAuthoringComponent]
public struct VFXAuthoring : IComponentData
{
    public Entity Shadow;
}
