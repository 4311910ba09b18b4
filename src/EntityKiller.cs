/*
 * Single-field ECS component whose time is an int, not a float.
 */
using Unity.Entities;
using UnityEngine;

// 自定义时间之后杀死实体
public struct EntityKiller : IComponentData
{
    public int TimeToDie;
}
