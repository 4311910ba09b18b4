/*
 * Fills the road-sign slots of a spawner entity from every Component_InitRoadSign1 entity, once.
 * It starts disabled, so nothing happens until Enabled is set true. When a RoadSignSpawnerData
 * singleton exists, it copies all sign data into a temporary array and runs a parallel job. The
 * job copies each sign's string into one of four slots picked by its index, and sets that slot's
 * direction from the position of the first '2'. The job then records removal of
 * RoadSignSpawnerData and addition of Tag_Inited, so the entity no longer matches and is processed
 * only once.
 */
using System;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using Unity.Burst;
using Unity.Collections;
using Unity.Physics;
using Unity.Physics.Authoring;
using Unity.Rendering;
using Random = UnityEngine.Random;

[UpdateInGroup(typeof(InitializationSystemGroup))]
[UpdateBefore(typeof(SpawnerMapSystem_PartA))]
public class SpawnerMapSystem_PartB : SystemBase
{
    /// <summary>
    /// Commands recorded here are played back at the start of the initialization group, so the
    /// component removal and tag take effect on the next frame.
    /// </summary>
    BeginInitializationEntityCommandBufferSystem m_EntityCommandBufferSystem;

    EntityQuery targetQuery;

    protected override void OnCreate()
    {
        // Starts switched off; OnUpdate never runs until Enabled is set true.
        Enabled = false;
        m_EntityCommandBufferSystem = World.DefaultGameObjectInjectionWorld.GetOrCreateSystem<BeginInitializationEntityCommandBufferSystem>();
        targetQuery = GetEntityQuery( ComponentType.ReadOnly<Component_InitRoadSign1>() );
    }

    protected override void OnUpdate()
    {
        // Without the singleton, no job is scheduled and no temporary array is allocated.
        if (HasSingleton<RoadSignSpawnerData>())
        {
            // Create a command buffer to record entity manager commands:
            var commandBuffer = m_EntityCommandBufferSystem.CreateCommandBuffer().AsParallelWriter();

            // The TempJob array is freed by WithDisposeOnCompletion once the job finishes, not
            // here.
            NativeArray<Component_InitRoadSign1> initRoadSign1DataArray = targetQuery.ToComponentDataArray<Component_InitRoadSign1>(Allocator.TempJob);

            // Set the string and direction of each road sign
            Entities
                .WithDisposeOnCompletion(initRoadSign1DataArray)
                .ForEach((int entityInQueryIndex, Entity entity, ref RoadSignDirData state, in RoadSignSpawnerData roadSignSpawnerData) =>
                {
                    // If two entries share an index, the later one in the array overwrites the
                    // earlier one's string and direction.
                    for (int i = 0; i < initRoadSign1DataArray.Length; i++)
                    {
                        Component_InitRoadSign1 initRoadSign1 = initRoadSign1DataArray[i];
                        var dirStr = initRoadSign1.dirStr;
                        // The string is copied inside this loop, so an empty dirStr leaves its
                        // slot's string and direction unchanged.
                        for (int j = 0; j < dirStr.Length; j++)
                        {
                            // Indexes outside 0 to 3 are ignored, in both this switch and the
                            // direction switch.
                            switch (initRoadSign1.index)
                            {
                                case 0: state.roadSign1Str = initRoadSign1.dirStr; break;
                                case 1: state.roadSign2Str = initRoadSign1.dirStr; break;
                                case 2: state.roadSign3Str = initRoadSign1.dirStr; break;
                                case 3: state.roadSign4Str = initRoadSign1.dirStr; break;
                                default:
                                    break;
                            }
                            // 有几个方向，默认前面是什么朝向，例如2.1.L.F.前面为2
                            if (dirStr[j] == '2')
                            {
                                switch (initRoadSign1.index)
                                {
                                    // The direction value is the character position j: Right,
                                    // Down, Left, Up.
                                    case 0: state.roadSign1Dir = (DirState)j; break;
                                    case 1: state.roadSign2Dir = (DirState)j; break;
                                    case 2: state.roadSign3Dir = (DirState)j; break;
                                    case 3: state.roadSign4Dir = (DirState)j; break;
                                    default:
                                        break;
                                }
                                // Stops at the first '2'. For "2.1.L.F." that is j = 0, giving
                                // (DirState)0. If a string has no '2', the direction keeps its
                                // previous value.
                                break;
                            }
                        }
                    }

                    // Remove the spawner data so this only runs once
                    commandBuffer.RemoveComponent<RoadSignSpawnerData>(entityInQueryIndex, entity);

                    // Mark the entity as initialized
                    commandBuffer.AddComponent<Tag_Inited>(entityInQueryIndex, entity);

                }).ScheduleParallel();

            // Makes the command buffer system wait for the scheduled job before playing back the
            // recorded commands.
            m_EntityCommandBufferSystem.AddJobHandleForProducer(Dependency);
        }
    }

}
