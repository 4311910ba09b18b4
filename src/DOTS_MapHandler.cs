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

    public Vector3 GetGroundPosByRay(UnityEngine.Ray ray, float distance, int layer)
    {
        return Vector3.zero;
    }
}
