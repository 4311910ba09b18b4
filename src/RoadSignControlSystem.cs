/*
 * Rotates road signs one step between their allowed directions and records each sign's heading in
 * the RoadSignDirData singleton. Each frame, every Tag_RoadSign1 entity gets an arrow VFX once. A
 * sign whose Component_InitRoadSign1.entity points at itself, with coolingTime at exactly 0, then
 * advances the marker in dirStr, updates its singleton slot and turns to match. A one-second
 * cool-down then clears the trigger.
 */
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;
using Unity.Rendering;
using Unity.Transforms;
using Unity.Mathematics;
using static Unity.Mathematics.math;
using Unity.Physics;
using UnityEngine;
using Unity.Profiling;

[UpdateInGroup(typeof(SimulationSystemGroup))]
public class RoadSignControlSystem : SystemBase
{
    EntityQuery query;

    protected override void OnCreate()
    {
        // The system starts disabled, so OnUpdate does nothing until Enabled is set to true.
        Enabled = false;
        query = GetEntityQuery(typeof(RoleData), typeof(Rotation));
    }

    /// <summary>
    /// When the copied roadSign1Dir equals DirState.Left, sets HP on every RoleData in the chunk to
    /// 12345. The test does not depend on the entity, so it hits the whole chunk or none of it.
    /// </summary>
    [BurstCompile]
    struct RotationSpeedJob : IJobChunk
    {
        public float DeltaTime;
        public ComponentTypeHandle<Rotation> RotationType;
        public ComponentTypeHandle<RoleData> RoleDataType;
        public RoadSignDirData roadSignDirData;

        public void Execute(ArchetypeChunk chunk, int chunkIndex, int firstEntityIndex)
        {
            var chunkRoleDatas = chunk.GetNativeArray(RoleDataType);
            for (var i = 0; i < chunk.Count; i++)
            {
                if (roadSignDirData.roadSign1Dir == DirState.Left)
                {
                    RoleData tempRole = chunkRoleDatas[i];
                    tempRole.HP = 12345f;
                    chunkRoleDatas[i] = tempRole;
                }
            }
        }
    }

    protected override void OnUpdate()
    {
        float deltaTime = UnityEngine.Time.deltaTime;
        // Structural changes must be allowed because the body adds components through
        // EntityManager.
        Entities.WithStructuralChanges()
            .WithoutBurst()
            .WithAll<Tag_RoadSign1>()
            .WithAll<Translation>()
            .ForEach((int entityInQueryIndex, Entity entity, ref Component_InitRoadSign1 initRoadSign1, in Translation translation) =>
            {
                // CopyTransformToGameObject also marks that the arrow VFX exists, so each sign
                // spawns it only once. The VFX transform is then driven from the entity each
                // frame.
                if (!HasComponent<CopyTransformToGameObject>(entity))
                {
                    EntityManager.AddComponentObject(entity, VFXManager.Instance.PlayVFX("ArrowTips", (translation.Value + new float3(0, 5, 3)), quaternion.identity).transform);
                    EntityManager.AddComponentData(entity, new CopyTransformToGameObject{});
                }
                // Only a sign whose trigger field points at itself reacts. Setting entity to the
                // sign and coolingTime to 0 requests one step.
                if (entity == initRoadSign1.entity)
                {
                    // coolingTime is exactly 0 only on the first frame after a trigger, because it
                    // grows by deltaTime below. So each trigger advances the direction once.
                    if (initRoadSign1.coolingTime == 0)
                    {
                        // Finds the first slot equal to 50, resets it to 49 and moves the 50 to
                        // the next slot holding 49, wrapping to the start. Example: slots
                        // 49,50,x,49, with x any other value, become 49,49,x,50. Only slots
                        // holding 49 can take the 50.
                        int randomIndex = -1;
                        FixedString32 dirStr = initRoadSign1.dirStr;
                        for (int i = 0; i < dirStr.Length; i++)
                        {
                            if (dirStr[i] == 50)
                            {
                                dirStr[i] = 49;
                                if (i != dirStr.Length - 1)
                                {
                                    for (int j = i + 1; j < dirStr.Length; j++)
                                    {
                                        if (dirStr[j] == 49)
                                        {
                                            dirStr[j] = 50;
                                            initRoadSign1.dirStr = dirStr;
                                            randomIndex = j;
                                            break;
                                        }
                                    }
                                    // A match to the right ends the outer loop. Otherwise the scan
                                    // restarts from slot 0, and it can land back on slot i if that
                                    // was the only candidate.
                                    if (randomIndex != -1)
                                        break;
                                    for (int k = 0; k < dirStr.Length; k++)
                                    {
                                        if (dirStr[k] == 49)
                                        {
                                            dirStr[k] = 50;
                                            initRoadSign1.dirStr = dirStr;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    for (int k = 0; k < dirStr.Length; k++)
                                    {
                                        if (dirStr[k] == 49)
                                        {
                                            dirStr[k] = 50;
                                            initRoadSign1.dirStr = dirStr;
                                            break;
                                        }
                                    }
                                }
                                break;
                            }
                        }
                        // The position i of the 50 slot is both the DirState value and the yaw in
                        // quarter turns. For example, i = 3 gives DirState 3 and 270 degrees. With
                        // no 50 in dirStr, nothing is written.
                        for (int i = 0; i < dirStr.Length; i++)
                        {
                            if (dirStr[i] == 50)
                            {
                                // GetSingleton needs exactly one RoadSignDirData entity. The
                                // read-modify-write keeps the other signs' entries. An index
                                // outside 0 to 3 leaves every entry unchanged but still turns the
                                // sign.
                                RoadSignDirData roadSignDirData = GetSingleton<RoadSignDirData>();
                                switch (initRoadSign1.index)
                                {
                                    case 0:
                                        roadSignDirData.roadSign1Dir = (DirState)i;
                                        break;
                                    case 1:
                                        roadSignDirData.roadSign2Dir = (DirState)i;
                                        break;
                                    case 2:
                                        roadSignDirData.roadSign3Dir = (DirState)i;
                                        break;
                                    case 3:
                                        roadSignDirData.roadSign4Dir = (DirState)i;
                                        break;
                                }
                                SetSingleton(roadSignDirData);
                                SetComponent(entity,
                                    new Rotation { Value = Quaternion.Euler(new float3(0, i * 90, 0)) });
                                break;
                            }
                        }
                    }
                    // After one second of accumulated time, the trigger is cleared and coolingTime
                    // returns to -1, the idle state SpawnerMapSystem_PartA gives new signs.
                    initRoadSign1.coolingTime += deltaTime;
                    if (initRoadSign1.coolingTime >= 1)
                    {
                        initRoadSign1.entity = Entity.Null;
                        initRoadSign1.coolingTime = -1;
                    }
                }
            }).Run();
    }
}
