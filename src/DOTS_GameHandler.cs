/*
 * A singleton system with an empty OnUpdate that acts as a switch and event relay for the game's
 * simulation. OnCreate records the instance, starts the system disabled and subscribes to scene
 * unloads. SetSystemsEnabled turns the gameplay, VFX, animation and physics-build systems on or
 * off together and adds or removes this class's handlers on their events. When a game scene
 * unloads, everything is switched off and every entity tagged Tag_Inited is destroyed. Pausing
 * works by changing the GameStateData singleton.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Burst;
using Unity.Jobs;
using Unity.Collections;
using Unity.Transforms;
using Unity.Rendering;
using Unity.Physics;
using Unity.Physics.Systems;
using DOTSData;

[UpdateInGroup(typeof(InitializationSystemGroup))]
public partial class DOTS_GameHandler : SystemBase
{
    /// <summary>
    /// Set in OnCreate, so it points to the most recently created instance.
    /// </summary>
    public static DOTS_GameHandler Instance
    {
        get;
        private set;
    }


    public event EventHandler OnGameInReady;
    public event EventHandler OnGameStarted;
    public event EventHandler OnGamePause;
    public event EventHandler OnGameWaitToExtra;
    public event EventHandler OnGameResume;
    public event EventHandler OnGameOver;
    public event EventHandler OnLevelPass;
    public event EventHandler OnHeroDead;
    public event EventHandler OnItemCollision;
    public event EventHandler OnWeaponPowerAdd;


    EntityManager DstManager;
    protected override void OnCreate()
    {
        Instance = this;
        // Stays off until SetSystemsEnabled(true) is called.
        Enabled = false;
        Loader.OnSceneUnLoaded += Loader_OnSceneUnLoaded;

        DstManager = World.EntityManager;

        endSimulationEntityCommandBufferSystem = World.GetOrCreateSystem<BeginSimulationEntityCommandBufferSystem>();
        
        // Matches every entity tagged Tag_Inited. These are the entities destroyed on unload.
        targetQuery = GetEntityQuery(ComponentType.ReadOnly<Tag_Inited>());
        // Matches initialised roles that have a position and are not tagged Tag_Remove.
        bulletTargetQuery = GetEntityQuery(ComponentType.ReadOnly<RoleData>(),
                ComponentType.ReadOnly<Translation>(), ComponentType.ReadOnly<Tag_Inited>(),
                ComponentType.Exclude<Tag_Remove>());
    }

    /// <summary>
    /// Handlers are added on every true call and removed on every false call. Calls should
    /// alternate so that each handler stays subscribed once.
    /// </summary>
    public void SetSystemsEnabled(bool enabled)
    {
        Debug.Log("Dots系统" + (enabled?"启动" : "关闭"));

        // GetOrCreateSystem creates any system that does not exist yet, so this call never finds a
        // system missing.
        World.GetOrCreateSystem<DOTS_GameHandler>().Enabled = enabled;
        World.GetOrCreateSystem<DOTS_MapHandler>().Enabled = enabled;
        World.GetOrCreateSystem<DOTS_RoleAndBuildHandler>().Enabled = enabled;

        World.GetOrCreateSystem<BulletControlSystem>().Enabled = enabled;
        World.GetOrCreateSystem<BulletSpawnerSystem>().Enabled = enabled;
        World.GetOrCreateSystem<HpBarSystem>().Enabled = enabled;
        World.GetOrCreateSystem<RoadSignControlSystem>().Enabled = enabled;
        World.GetOrCreateSystem<SpawnerMapSystem_PartA>().Enabled = enabled;
        World.GetOrCreateSystem<SpawnerMapSystem_PartB>().Enabled = enabled;
        World.GetOrCreateSystem<RoleAndBuildControlSystem>().Enabled = enabled;
        World.GetOrCreateSystem<RoleAndBuildSpawnerSystem_PartA>().Enabled = enabled;
        World.GetOrCreateSystem<RoleAndBuildSpawnerSystem_PartB>().Enabled = enabled;
        World.GetOrCreateSystem<SkillSpawnerSystem>().Enabled = enabled;

        World.GetOrCreateSystem<VFXCheckSystem>().Enabled = enabled;
        if (enabled)
        {
            World.GetOrCreateSystem<BulletControlSystem>().onBulletHited += DOTS_OnBulletHited;
            World.GetOrCreateSystem<RoleAndBuildControlSystem>().onDead += DOTS_OnDead;
            World.GetOrCreateSystem<SimpleAnimSystem>().onTrigger += DOTS_OnAnimTrigger;
            World.GetOrCreateSystem<RoleAndBuildControlSystem>().onAttack_build += DOTS_OnBuildAttackTrigger;
            World.GetOrCreateSystem<RoleAndBuildSpawnerSystem_PartA>().onRoleInit += DOTS_OnRoleInit;
        }
        else
        {
            World.GetOrCreateSystem<BulletControlSystem>().onBulletHited -= DOTS_OnBulletHited;
            World.GetOrCreateSystem<RoleAndBuildControlSystem>().onDead -= DOTS_OnDead;
            World.GetOrCreateSystem<SimpleAnimSystem>().onTrigger -= DOTS_OnAnimTrigger;
            World.GetOrCreateSystem<RoleAndBuildControlSystem>().onAttack_build -= DOTS_OnBuildAttackTrigger;
            World.GetOrCreateSystem<RoleAndBuildSpawnerSystem_PartA>().onRoleInit -= DOTS_OnRoleInit;

        }
        World.GetOrCreateSystem<SimpleAnimSystem>().Enabled = enabled;
        // Turning off BuildPhysicsWorld stops the physics world from being rebuilt from entities
        // each frame.
        World.GetOrCreateSystem<Unity.Physics.Systems.BuildPhysicsWorld>().Enabled = enabled;
    }

    private EntityQuery targetQuery;

    EntityQuery bulletTargetQuery;

    private bool isLevelPass;

    BeginSimulationEntityCommandBufferSystem endSimulationEntityCommandBufferSystem;


    protected override void OnUpdate()
    {

    }

    private void Loader_OnSceneUnLoaded(object sender, EventArgs e)
    {
        Debug.Log("是否在游戏场景中"+ GameDataManager.gameParam.isGame);
        // Teardown runs only when leaving a game scene. Other unloads return here.
        if (!GameDataManager.gameParam.isGame) return;

        // Systems are stopped before their entities and map data are cleared, so no system update
        // runs against half-removed data.
        SetSystemsEnabled(false);
        WaypointBlobAssetConstructor.ClearMapData();

        // The TempJob array must be disposed, which happens right after the batch destroy.
        NativeArray<Entity> entitiesToDestroy = targetQuery.ToEntityArray(Allocator.TempJob);
        EntityManager.DestroyEntity(entitiesToDestroy);
        entitiesToDestroy.Dispose();

        Debug.Log("删除所有新创建的实体");
        MapManager.ClearMapData();
    }

    private void DOTS_OnRoleInit(object sender, EventArgs e)
    {
        // If e is of another type, arg is null and reading arg.por throws.
        var arg = e as DotsRoleInit_EventArgs;
        switch (arg.por)
        {
            case POR.Player:
                VFXManager.Instance.PlayVFX("RoleInit_Player", arg.pos, quaternion.identity, 1); break;
            case POR.Enemy:
                VFXManager.Instance.PlayVFX("RoleInit_Enemy", arg.pos, quaternion.identity, 1); break;
        }
    }

    /// <summary>
    /// Returns true only when moving from Playing to Pause. When already paused or in any other
    /// state, it changes nothing and returns false. GetSingleton throws unless exactly one
    /// GameStateData exists.
    /// </summary>
    public bool Pause()
    {
        var result = GetSingleton<GameStateData>();
        if (result.state == GameState.Playing)
        {
            result.state = GameState.Pause;
            SetSingleton<GameStateData>(result);
            return true;
        }
        else return false;
    }
    public bool IsPause()
    {
        var result = GetSingleton<GameStateData>();
        return result.state == GameState.Pause;
    }

    private struct EntityWithPosition
    {
        public Entity entity;
        public float3 position;
        public RoleData roleData;
    }
}
