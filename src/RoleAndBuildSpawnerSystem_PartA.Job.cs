using Unity.Entities;
using Unity.Mathematics;
using Unity.Physics;
using Unity.Transforms;

public partial class RoleAndBuildSpawnerSystem_PartA
{
    private partial struct RoleAndBuildSpawnerSystem_PartA_Job
    {
        /// <summary>
        /// Spawns the request's units: Team spreads Num of them over Zone around Pos, Single puts
        /// one at Pos turned by Rot. Players start on road01 at waypoint 0; enemies start on the
        /// last main road at its last waypoint and walk it backward.
        /// </summary>
        public void Execute(int entityInQueryIndex, Entity entity, in RoleSpawnerData roleSpawnerData)
        {
            RoleData param = roleSpawnerData.RParam;
            int num = roleSpawnerData.spawnerType == SpawnerType.Single ? 1 : math.max(1, roleSpawnerData.Num);
            for (int i = 0; i < num; i++)
            {
                float3 offset = float3.zero;
                if (roleSpawnerData.spawnerType == SpawnerType.Team)
                {
                    offset = new float3(random.NextFloat(-0.5f, 0.5f) * roleSpawnerData.Zone.x, 0, random.NextFloat(-0.5f, 0.5f) * roleSpawnerData.Zone.y);
                }
                Entity role = commandBuffer.Instantiate(entityInQueryIndex, roleSpawnerData.PrefEntity);
                RoleData roleData = param;
                roleData.MaxHP = param.HP;
                roleData.State = RoleState.Init;
                roleData.OrgPos = roleSpawnerData.Pos + offset;
                // The lane: the unit's place in its group, at ground level (waypoints and the spawn
                // point are raised by the same block height, and units walk at y 0).
                roleData.WPOffset = new float3(offset.x, -roleSpawnerData.Pos.y, offset.z);
                roleData.RoadForkRandom_Enemy = tempRoadForkRandom_Enemy;
                if (param.Por == POR.Enemy)
                {
                    // AllRoadNums counts the main roads and the fork groups between them.
                    roleData.RoadIndex = RoadIndex.road01 + math.max(0, (allRoadNums + 1) / 2 - 1);
                    roleData.WaypointIndex = EnemyStartRoad - 1;
                }
                else
                {
                    roleData.RoadIndex = RoadIndex.road01;
                    roleData.WaypointIndex = 0;
                }
                commandBuffer.AddComponent(entityInQueryIndex, role, roleData);
                commandBuffer.AddComponent(entityInQueryIndex, role, new RangeJudgeData { AType = param.actionType, OpenFind = true, CanbeFound = true });
                commandBuffer.AddComponent(entityInQueryIndex, role, new SimpleAnimData { ClipIndex = 0, NextClipIndex = -1, IsFirstFrame = true, SpeedScale = 1 });
                commandBuffer.AddComponent(entityInQueryIndex, role, new PhysicsVelocity());
                commandBuffer.SetComponent(entityInQueryIndex, role, new Translation { Value = roleSpawnerData.Pos + offset });
                commandBuffer.SetComponent(entityInQueryIndex, role, new Rotation { Value = quaternion.RotateY(math.radians(roleSpawnerData.Rot)) });
                commandBuffer.AddComponent(entityInQueryIndex, role, new Tag_WaitInited());
            }
            onRoleInitEventDotsTrigger.TriggerEvent(entityInQueryIndex, new OnRoleInitEvent { pos = roleSpawnerData.Pos, por = param.Por });
            commandBuffer.DestroyEntity(entityInQueryIndex, entity);
        }
    }
}
