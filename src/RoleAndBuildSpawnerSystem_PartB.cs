/*
 * Finishes setting up each role or building tagged Tag_WaitInited while the game state is Playing.
 * It spawns a health bar, green for the Player side and red otherwise, and a shadow parented to
 * the entity when IsOpenShadow is set. All changes go through a BeginInitialization command buffer
 * from a parallel job and apply at playback. The system is ordered before
 * RoleAndBuildSpawnerSystem_PartA and starts disabled.
 */
using System.Collections.Generic;
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;
using Unity.Transforms;
using Unity.Physics.Systems;
using Unity.Mathematics;
using Unity.Physics;
using Unity.Physics.Extensions;

[UpdateInGroup(typeof(InitializationSystemGroup))]
[UpdateBefore(typeof(RoleAndBuildSpawnerSystem_PartA))]
public partial class RoleAndBuildSpawnerSystem_PartB : SystemBase
{
    public event System.EventHandler OnRoleCreated;
    BeginInitializationEntityCommandBufferSystem m_EntityCommandBufferSystem;
    DOTSEvents_SameFrame<OnRoleCreatedEvent> onRoleCreatedEventDots;
    protected override void OnCreate()
    {
        Enabled = false;
        m_EntityCommandBufferSystem = World.GetOrCreateSystem<BeginInitializationEntityCommandBufferSystem>();
        onRoleCreatedEventDots = new DOTSEvents_SameFrame<OnRoleCreatedEvent>(World, null);
    }

    public struct OnRoleCreatedEvent : IComponentData
    {
        public int Value;
    }

    protected override void OnUpdate()
    {
        if (!HasSingleton<GameStateData>())
            return;
        if (GetSingleton<GameStateData>().state == GameState.Playing)
        {
            var spPrefData = GetSingleton<SPPrefData>();
            var commandBuffer = m_EntityCommandBufferSystem.CreateCommandBuffer().AsParallelWriter();
            Entities.WithName("RoleAndBuildSpawnerSystem_PartB_Job")
                .WithAny<Tag_WaitInited>()
                .ForEach((int entityInQueryIndex, Entity roleEntity,
                in DynamicBuffer<LinkedEntityGroup> linkedEntityGroups, in Translation translation, in RoleData roleData, in RoleAndBuildEXConfig eXConfig) =>
                {
                    // SetBuffer gives the entity a new, empty LinkedEntityGroup at playback, so
                    // the current entries are copied in first and the spawned bar and shadow are
                    // appended after them. The command buffer remaps these deferred entities at
                    // playback, and linking them means they are destroyed along with the role.
                    DynamicBuffer<LinkedEntityGroup> outputLinkedEntityGroups = commandBuffer.SetBuffer<LinkedEntityGroup>(
                        entityInQueryIndex, roleEntity);
                    NativeArray<LinkedEntityGroup> removeRanges =
                    linkedEntityGroups.ToNativeArray(Allocator.Temp);
                    outputLinkedEntityGroups.AddRange(removeRanges);

                    // Castles and units get a bar twice eXConfig.Size.x wide, shifted left by
                    // Size.x and raised 0.5 above Size.y. For example, a Size of (1.5, 2) gives a
                    // scale of (3, 0.2, 1) and an offset of (-1.5, 2.5, 0).
                    float3 hpOriginalScale = new float3(eXConfig.Size.x * 2, 0.2f, 1);
                    // Any other building gets a fixed 4 by 0.4 bar shifted two units left and one
                    // unit above roleData.Size.y, not eXConfig.Size.y.
                    if (roleData.isBuild && roleData.BBaseType != MapBlockType.Player_castle1 && 
                    roleData.BBaseType != MapBlockType.Enemy_castle1 &&
                    roleData.BBaseType != MapBlockType.Enemy_BossCastle1)
                    {
                        hpOriginalScale = new float3(4f, 0.4f, 1);
                    }
                    float3 hpOffsetPos = new float3(-eXConfig.Size.x, eXConfig.Size.y + 0.5f, 0);
                    if (roleData.isBuild && roleData.BBaseType != MapBlockType.Player_castle1 &&
                    roleData.BBaseType != MapBlockType.Enemy_castle1 &&
                    roleData.BBaseType != MapBlockType.Enemy_BossCastle1)
                    {
                        hpOffsetPos = new float3(-2, roleData.Size.y + 1, 0 );
                    }
                    //hpbar
                    var hpData = commandBuffer.Instantiate(entityInQueryIndex,
                     roleData.Por == POR.Player ? spPrefData.HP_Green : spPrefData.HP_Red);
                    outputLinkedEntityGroups.Add(new LinkedEntityGroup() { Value = hpData });
                    // The bar gets no Parent; it is placed in world space here, and HpData records
                    // its owner, offset and starting scale.
                    commandBuffer.SetComponent(entityInQueryIndex, hpData, new Translation
                    {
                        Value = translation.Value + hpOffsetPos,
                    });
                    commandBuffer.SetComponent(entityInQueryIndex, hpData, new NonUniformScale
                    {
                        Value = hpOriginalScale,
                    });
                    commandBuffer.AddComponent(entityInQueryIndex, hpData, new HpData()
                    {
                        parentEntity = roleEntity,
                        offsetPos = hpOffsetPos,
                        curProgress = 1.0f,
                        orgScale = hpOriginalScale,
                        curTime = 99f,
                    });
                    //shadow
                    if (roleData.IsOpenShadow)
                    {
                        var shadowData = commandBuffer.Instantiate(entityInQueryIndex, spPrefData.Shadow);
                        outputLinkedEntityGroups.Add(new LinkedEntityGroup() { Value = shadowData });
                        commandBuffer.SetComponent(entityInQueryIndex, shadowData,
                            new Translation
                            {
                                Value = roleData.ShadowOffset,
                            });
                        // ShadowScale is divided by roleData.Scale, so when the role is drawn at
                        // that scale the shadow's world size comes out as ShadowScale. Scale must
                        // not be zero. After Parent is added, the Translation above acts as a
                        // local offset.
                        commandBuffer.SetComponent(entityInQueryIndex, shadowData,
                            new NonUniformScale
                            {
                                Value = roleData.ShadowScale * (1 / roleData.Scale),
                            });
                        commandBuffer.AddComponent(entityInQueryIndex, shadowData, new Parent
                        {
                            Value = roleEntity,
                        });
                        commandBuffer.AddComponent(entityInQueryIndex, shadowData, new LocalToParent
                        {
                        });
                    }
                    removeRanges.Dispose();
                    // Removing Tag_WaitInited stops the query from matching this entity again.
                    // SkillSpawnerSystem.ApplyMagic only targets entities carrying Tag_Inited.
                    commandBuffer.RemoveComponent<Tag_WaitInited>(entityInQueryIndex, roleEntity);
                    commandBuffer.AddComponent<Tag_Inited>(entityInQueryIndex, hpData);
                    commandBuffer.AddComponent<Tag_Inited>(entityInQueryIndex, roleEntity); //可以初始化了
                }).ScheduleParallel();
            m_EntityCommandBufferSystem.AddJobHandleForProducer(Dependency);
        }
    }
}
