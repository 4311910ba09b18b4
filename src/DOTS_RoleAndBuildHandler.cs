/*
 * Queues role spawns for the entity world. The system stays disabled and exposes itself through
 * Instance. CreatRole turns a Role request into a new entity carrying RoleSpawnerData, with the
 * prefab entity chosen by the role's prefab index.
 */
using Unity.Burst;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;
using static Unity.Mathematics.math;


public partial class DOTS_RoleAndBuildHandler : SystemBase
{
    public static DOTS_RoleAndBuildHandler Instance { get; private set; }

    protected override void OnCreate()
    {
        Instance = this;
        Enabled = false;
    }

    protected override void OnDestroy()
    {
        Instance = null;
    }

    protected override void OnUpdate()
    {
       
    }

    public void CreatRole(Role r, float3 pos, SpawnerType spawnerType, float2 zone, float rotY = 0)
    {
        // Move speed is raised by 10% before the parameters are copied into the spawner data, e.g.
        // 5 becomes 5.5.
        r.RParam.MoveSd *= 1.1f;
        Entity entityRoleSpawnerData = EntityManager.CreateEntity();
        EntityManager.AddComponentData(entityRoleSpawnerData, new RoleSpawnerData {
            PrefEntity = Singleton<RoleAndBuildManager>.Instance.RolePrefEntities[r.RParam.PrefIndex]
           ,Num = r.Num
           ,Pos = pos
           ,spawnerType = spawnerType
           ,RParam = r.RParam
           ,Zone = zone
           ,Rot = rotY
        });
    }
}
