using Unity.Entities;
using Unity.Mathematics;
using Unity.Physics;
using Unity.Physics.Systems;
using Unity.Physics.Authoring;
using Unity.Transforms;
using UnityEngine;
using static Unity.Mathematics.math;
using Unity.Entities.UniversalDelegates;
using System;
using Unity.Burst;
using Unity.Jobs;
using Unity.Assertions;
using Unity.Collections;

/// <summary>
/// Stays disabled from creation; map building only happens when CreateMapByCurData is called and
/// leaves a MapSpawnerData request entity.
/// </summary>
public class DOTS_MapHandler : SystemBase
{
    public static DOTS_MapHandler Instance { get; private set; }

    private BuildPhysicsWorld m_BuildPhysicsWorldSystem;

    public event EventHandler OnNeedMoreLevel;
    public event EventHandler OnLevelCreateFinsh;
    public event EventHandler OnLevelClear;

    protected override void OnCreate()
    {
        Instance = this;
        Enabled = false;

        m_BuildPhysicsWorldSystem = World.GetOrCreateSystem<BuildPhysicsWorld>();
    }

    protected override void OnUpdate()
    {
    }

    public void CreateMapByCurData()
    {
        // Creates an empty request entity each call, so two calls give two MapSpawnerData
        // entities.
        Entity entityMapSpawnerData = EntityManager.CreateEntity();
        EntityManager.AddComponentData(entityMapSpawnerData, new MapSpawnerData { });
    }

    /// <summary>
    /// Casts the ray into the physics world (colliders on the given layer). A road sign hit is
    /// armed: its entity becomes its own trigger target with coolingTime 0, so RoadSignControlSystem
    /// turns it. Returns the point hit, or Vector3.zero when nothing is hit.
    /// </summary>
    public Vector3 GetGroundPosByRay(UnityEngine.Ray ray, float distance, int layer)
    {
        var input = new RaycastInput
        {
            Start = ray.origin,
            End = ray.origin + ray.direction * distance,
            Filter = new CollisionFilter { BelongsTo = ~0u, CollidesWith = 1u << layer },
        };
        if (!m_BuildPhysicsWorldSystem.PhysicsWorld.CollisionWorld.CastRay(input, out var hit))
        {
            return Vector3.zero;
        }
        if (HasComponent<Tag_RoadSign1>(hit.Entity) && HasComponent<Component_InitRoadSign1>(hit.Entity))
        {
            var sign = GetComponent<Component_InitRoadSign1>(hit.Entity);
            sign.entity = hit.Entity;
            sign.coolingTime = 0;
            SetComponent(hit.Entity, sign);
        }
        return hit.Position;
    }
}
