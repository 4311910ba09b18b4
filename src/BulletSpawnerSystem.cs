/*
 * Publishes the spawner system through the static Instance when it is created, then leaves it
 * disabled; its update performs no work.
 */
using Unity.Entities;
using UnityEngine;
using Unity.Mathematics;
using static Unity.Mathematics.math;
using Unity.Collections;
using Unity.Transforms;

[UpdateInGroup(typeof(InitializationSystemGroup))]
public class BulletSpawnerSystem : SystemBase
{
    public static BulletSpawnerSystem Instance { get; private set; }

    private EndInitializationEntityCommandBufferSystem m_EntityCommandBufferSystem;
    protected override void OnCreate()
    {
        // Each creation overwrites Instance, so with several worlds it refers to the last one
        // created.
        Instance = this;
        Enabled = false;
        m_EntityCommandBufferSystem = World.GetOrCreateSystem<EndInitializationEntityCommandBufferSystem>();
    }
    protected override void OnUpdate()
    {

    }
}
