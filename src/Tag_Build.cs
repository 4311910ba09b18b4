/*
 * Authoring-enabled component tagging an entity with its build type and level.
 */
using Unity.Entities;

// 标记为建筑
[GenerateAuthoringComponent]
public struct Tag_Build : IComponentData
{
    public int level;       // 目前等级
    public BuildType BType;
}
