/*
 * Holds three entity references: a shadow and green and red HP visuals.
 */
using Unity.Entities;
using UnityEngine;

// 生产角色的数据
[GenerateAuthoringComponent]
public struct SPPrefData : IComponentData
{
    public Entity Shadow;
    public Entity HP_Green;
    public Entity HP_Red;
};
