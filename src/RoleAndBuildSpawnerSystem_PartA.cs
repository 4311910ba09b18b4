/*
 * Each frame while the game state is Playing and a RoleSpawnerData entity exists, this gathers
 * main-thread MapManager data and picks a random enemy fork key. It then runs
 * RoleAndBuildSpawnerSystem_PartA_Job.Execute once per spawner entity inside a parallel
 * Entities.ForEach. The job records its changes into a BeginInitialization command buffer, so they
 * apply at the next playback. It writes OnRoleInitEvent values through a same-frame trigger, which
 * CaptureEvents re-raises as onRoleInit.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Physics;
using UnityEngine;

[UpdateInGroup(typeof(InitializationSystemGroup))]
public partial class RoleAndBuildSpawnerSystem_PartA : SystemBase
{
    public event System.EventHandler onRoleInit;
    BeginInitializationEntityCommandBufferSystem m_EntityCommandBufferSystem;

    public struct OnRoleInitEvent : IComponentData
    {
        public float3 pos;
        public POR por;
    }

    EntityQuery targetQuery;
    DOTSEvents_SameFrame<OnRoleInitEvent> onRoleInitEventDots;
    protected override void OnCreate()
    {
        // The system stays idle until other code sets Enabled to true.
        Enabled = false;
        m_EntityCommandBufferSystem = World.GetOrCreateSystem<BeginInitializationEntityCommandBufferSystem>();
        targetQuery = GetEntityQuery(ComponentType.ReadOnly<RoleSpawnerData>());
        onRoleInitEventDots = new DOTSEvents_SameFrame<OnRoleInitEvent>(World, null);
    }

    protected override void OnUpdate()
    {
        if (!HasSingleton<GameStateData>())
            return;
        if (!HasSingleton<WaypointPrefData>())
            return;

        if (GetSingleton<GameStateData>().state == GameState.Playing)
        {
            // The array is only used for its length: with no spawner entity the method returns
            // before reading MapManager or scheduling anything.
            var entities = targetQuery.ToEntityArray(Allocator.TempJob);
            var count = entities.Length;
            entities.Dispose();
            if (count <= 0)
                return;

            //tempRoadForkRandom_Enemy
            FixedString32 tempRoadForkRandom_Enemy = "";
            // Builds a key from a random index of a Fork1Arr row whose first entry is not -1,
            // followed by one from Fork2Arr. For example, valid Fork1 rows 0 and 2 and a valid
            // Fork2 row 1 can give "21". With no valid rows the key stays empty.
            if (HasSingleton<RoleSpawnerData>())
            {
                List<string> lstFork1Enemy = new List<string>();
                for (int i = 0; i < MapManager.Fork1Arr.Count; i++)
                {
                    if (MapManager.Fork1Arr[i][0] != -1)
                        lstFork1Enemy.Add(i.ToString());
                }
                if (lstFork1Enemy.Count > 0)
                    tempRoadForkRandom_Enemy += lstFork1Enemy[UnityEngine.Random.Range(0, lstFork1Enemy.Count)];
                List<string> lstFork2Enemy = new List<string>();
                for (int i = 0; i < MapManager.Fork2Arr.Count; i++)
                {
                    if (MapManager.Fork2Arr[i][0] != -1)
                        lstFork2Enemy.Add(i.ToString());
                }
                if (lstFork2Enemy.Count > 0)
                    tempRoadForkRandom_Enemy += lstFork2Enemy[UnityEngine.Random.Range(0, lstFork2Enemy.Count)];
            }

            var onRoleInitEventDotsTrigger = onRoleInitEventDots.GetEventTrigger();

            var waypointData = GetSingleton<WaypointPrefData>().waypointBlobAssetRef;
            var spPrefData = GetSingleton<SPPrefData>();
            // Random.value * 1000 + 1 gives a seed from 1 to 1001 and never 0, which
            // Unity.Mathematics.Random does not accept. Road01Arr must not be empty, and
            // SPPrefData must exist as a singleton.
            var job = new RoleAndBuildSpawnerSystem_PartA_Job
            {
                commandBuffer = m_EntityCommandBufferSystem.CreateCommandBuffer().AsParallelWriter(),
                deltaTime = Time.DeltaTime,
                random = new Unity.Mathematics.Random((uint)(UnityEngine.Random.value * 1000) + 1),
                waypointData = waypointData,
                spPrefData = spPrefData,
                EnemyStartRoad = MapManager.Road01Arr[MapManager.Road01Arr.Count - 1].Count,
                allRoadNums = MapManager.AllRoadNums,
                tempRoadForkRandom_Enemy = tempRoadForkRandom_Enemy,
                onRoleInitEventDotsTrigger = onRoleInitEventDotsTrigger,
            };

            Entities.ForEach((int entityInQueryIndex, Entity entity, in RoleSpawnerData roleSpawnerData) =>
            {
                job.Execute(entityInQueryIndex, entity, roleSpawnerData);
            }).ScheduleParallel();
            // Makes the command buffer system wait for this job before it plays the recorded
            // commands back.
            m_EntityCommandBufferSystem.AddJobHandleForProducer(Dependency);

            // The job handle lets events written by the job be read once it is done; each one is
            // re-raised with its pos and por.
            onRoleInitEventDots.CaptureEvents(onRoleInitEventDotsTrigger, Dependency, onEvent =>
            {
                onRoleInit?.Invoke(this, new DotsRoleInit_EventArgs { pos = onEvent.pos, por = onEvent.por });
            });
        }
    }

    [ExcludeComponent(typeof(Tag_Remove))]
    [BurstCompile]
    private partial struct RoleAndBuildSpawnerSystem_PartA_Job
    {
        [ReadOnly]
        public SPPrefData spPrefData;
        [ReadOnly]
        public BlobAssetReference<WayPointBlobAsset> waypointData;
        public float deltaTime;
        public Unity.Mathematics.Random random;
        public EntityCommandBuffer.ParallelWriter commandBuffer;
        public int EnemyStartRoad;
        public int allRoadNums;
        public FixedString32 tempRoadForkRandom_Enemy;
        public DOTSEvents_SameFrame<RoleAndBuildSpawnerSystem_PartA.OnRoleInitEvent>.EventTrigger onRoleInitEventDotsTrigger;
    }
}
