using Unity.Burst;
using Unity.Burst.Intrinsics;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Physics;
using Unity.Physics.Extensions;
using Unity.Physics.Systems;
using Unity.Transforms;
using UnityEngine;

[UpdateInGroup(typeof(InitializationSystemGroup))]
public partial class SkillSpawnerSystem : SystemBase
{
    /// <summary>
    /// Like the spawners, this starts disabled. Instance exposes the last created system for direct
    /// access.
    /// </summary>
    EndSimulationEntityCommandBufferSystem m_EntityCommandBufferSystem;
    public static SkillSpawnerSystem Instance { get; private set; }
    protected override void OnCreate()
    {
        Instance = this;
        Enabled = false;
        m_EntityCommandBufferSystem = World.GetOrCreateSystem<EndSimulationEntityCommandBufferSystem>();
    }

    /// <summary>
    /// This does nothing yet; the command buffer is only created here.
    /// </summary>
    protected override void OnUpdate()
    {
    }
}
