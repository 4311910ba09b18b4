/*
 * Turns each MapSpawnerData request into queued commands that build the current map: the first
 * CubeData layer, DeskData entries, buildings, road signs and one entity holding the road-sign
 * state. All commands go through a buffer from BeginInitializationEntityCommandBufferSystem. As a
 * result, the new entities exist only after that buffer plays back at the start of a later
 * InitializationSystemGroup update, not during this loop. The request is destroyed in the same
 * buffer.
 */
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;
using static Unity.Mathematics.math;
using Unity.Rendering;
using Unity.Transforms;
using UnityEngine;

[UpdateInGroup(typeof(InitializationSystemGroup))]
public class SpawnerMapSystem_PartA : SystemBase
{
    private BeginInitializationEntityCommandBufferSystem m_EntityCommandBufferSystem;

    protected override void OnCreate()
    {
        // Starts disabled, so OnUpdate runs only once Enabled is set to true.
        Enabled = false;
        m_EntityCommandBufferSystem = World.DefaultGameObjectInjectionWorld.GetOrCreateSystem<BeginInitializationEntityCommandBufferSystem>();
    }

    /// <summary>
    /// Builds the map of MapManager.GetCurMapData() for each MapSpawnerData request: blocks,
    /// ornaments, buildings (with their RoleData and range data, waiting for
    /// RoleAndBuildSpawnerSystem_PartB) and road signs (with the RoadSignSpawnerData/RoadSignDirData
    /// singleton that SpawnerMapSystem_PartB fills), then removes the request.
    /// </summary>
    protected override void OnUpdate()
    {
        var commandBuffer = m_EntityCommandBufferSystem.CreateCommandBuffer();
        Entities.WithoutBurst().ForEach((Entity entity, in MapSpawnerData request) =>
        {
            Map map = MapManager.GetCurMapData();
            foreach (var cube in map.CubeData[0])
            {
                Spawn(commandBuffer, cube.entity, cube.Pos, cube.Rot, cube.scale);
            }
            foreach (var desk in map.DeskData.Values)
            {
                Spawn(commandBuffer, desk.entity, desk.Pos, desk.Rot, desk.scale);
            }
            foreach (var build in map.BuidData.Values)
            {
                // A non-building entry places a unit, which RoleAndBuildManager already requested.
                if (!build.Param.isBuild) continue;
                Entity buildEntity = Spawn(commandBuffer, build.entity, build.Pos, build.Rot, build.Scale);
                RoleData roleData = build.Param;
                // A building starts at full health, because MaxHP copies the HP stored in the map
                // data.
                roleData.MaxHP = roleData.HP;
                commandBuffer.AddComponent(buildEntity, roleData);
                commandBuffer.AddComponent(buildEntity, new RangeJudgeData { AType = roleData.actionType, OpenFind = true, CanbeFound = true });
                commandBuffer.AddComponent(buildEntity, new Tag_Build { level = roleData.level, BType = roleData.BType });
                commandBuffer.AddComponent(buildEntity, new Tag_WaitInited());
            }
            int index = 0;
            foreach (var roadSign in map.RoadSingData.Values)
            {
                Entity signEntity = Spawn(commandBuffer, roadSign.entity, roadSign.Pos, roadSign.Rot, roadSign.Scale);
                // index follows the order RoadSingData.Values yields signs. That order pairs each
                // sign with RoadSignDirection[index] and with the slot RoadSignControlSystem
                // writes for it. Entity.Null and coolingTime -1 keep the sign idle until
                // triggered.
                commandBuffer.AddComponent(signEntity, new Component_InitRoadSign1 { index = index, dirStr = map.RoadSignDirection[index], entity = Entity.Null, coolingTime = -1 });
                commandBuffer.AddComponent(signEntity, new Tag_RoadSign1());
                index++;
            }
            // RoadSignControlSystem reads RoadSignDirData as a singleton, and every direction
            // stays Null until a sign turns.
            Entity roadSignState = commandBuffer.CreateEntity();
            commandBuffer.AddComponent(roadSignState, new RoadSignSpawnerData());
            commandBuffer.AddComponent(roadSignState, new RoadSignDirData { roadSign1Dir = DirState.Null, roadSign2Dir = DirState.Null, roadSign3Dir = DirState.Null, roadSign4Dir = DirState.Null });
            commandBuffer.DestroyEntity(entity);
        }).Run();
    }

    /// <summary>
    /// Queues a copy of prefab at pos, turned rot degrees about Y, with uniform scale; a scale of 0
    /// or below becomes 1. SetComponent assumes the prefab already has Translation and Rotation.
    /// The returned entity is deferred and is usable only in commands on the same buffer.
    /// </summary>
    private static Entity Spawn(EntityCommandBuffer commandBuffer, Entity prefab, float3 pos, float rot, float scale)
    {
        Entity entity = commandBuffer.Instantiate(prefab);
        commandBuffer.SetComponent(entity, new Translation { Value = pos });
        commandBuffer.SetComponent(entity, new Rotation { Value = quaternion.RotateY(math.radians(rot)) });
        commandBuffer.AddComponent(entity, new NonUniformScale { Value = new float3(scale <= 0 ? 1 : scale) });
        commandBuffer.AddComponent(entity, new Tag_Inited());
        return entity;
    }
}
