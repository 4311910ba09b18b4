/*
 * Loads role, building and map prefabs from Resources and converts each into an entity prefab in
 * the default ECS world. Each set keeps its names and entities in parallel persistent
 * NativeArrays. CardToRole turns a card into a Role for one side and caches it by CID. CreateRole
 * spawns that role as a team through DOTS_RoleAndBuildHandler. GetBuildParamByBID either fills
 * RoleData for a building or spawns a single role. PreInit must fill the prefab lists before
 * InitDotsHandler sizes the arrays, and Destory frees what InitDotsHandler allocated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Entities;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;
using Unity.Transforms;

public class RoleAndBuildManager : Singleton<RoleAndBuildManager>
{
    //记录当前角色原型数据
    private Dictionary<string, Role> curRoleData_Player;
    /// <summary>
    /// One cache per side, because each cached Role stores the side it was built for.
    /// </summary>
    private Dictionary<string, Role> curRoleData_Enemy;

    //读取的角色预制体
    public List<GameObject> RolePrefList;
    //读取的建筑预制体
    public List<GameObject> BuildPrefList;
    //读取的预制体
    public List<GameObject> MapPrefList;
    //dots处理器
    private DOTS_RoleAndBuildHandler roleHandler;
    //管理者
    private EntityManager DstManager;
    //插入到需要运行的系统中；
    private EndSimulationEntityCommandBufferSystem m_EntityCommandBufferSystem;
    //转换转实体
    private BlobAssetStore _blobAssetStore;
    private GameObjectConversionSettings _settings;

    /// <summary>
    /// RolePrefEntities[i] is the converted RolePrefList[i], and RolePrefNameIndex[i] is that
    /// prefab's name, so one IndexOf by name selects the matching entity.
    /// </summary>
    public NativeArray<Entity> RolePrefEntities;
    public NativeArray<FixedString32> RolePrefNameIndex;
    public NativeArray<Entity> BuildPrefEntities;
    public NativeArray<FixedString32> BuildPrefNameIndex;
    //地图预制体
    private NativeArray<Entity> mapPrefEntities;
    /// <summary>
    /// Indexed by MapBlockType value, holding the position of that block's prefab in MapPrefList.
    /// </summary>
    public NativeArray<int> MapPrefNameIndex;
    public NativeArray<Entity> MapPrefEntities { get => mapPrefEntities; }

    protected override void PreInit()
    {
        Debug.Log("自动创建");

        curRoleData_Player = new Dictionary<string, Role>();
        curRoleData_Enemy = new Dictionary<string, Role>();
        RolePrefList = new List<GameObject>();
        BuildPrefList = new List<GameObject>();
        MapPrefList = new List<GameObject>();
        //加载角色
        var roleObjs = Resources.LoadAll("Prefabs/Game/Role");
        for (int i = 0; i < roleObjs.Length; i++)
        {
            RolePrefList.Add(roleObjs[i] as GameObject);
        }
        //加载建筑
        var buildObjs = Resources.LoadAll("Prefabs/Game/Build");
        for (int i = 0; i < buildObjs.Length; i++)
        {
            BuildPrefList.Add(buildObjs[i] as GameObject);
        }
        //加载地图
        var mapObjs = Resources.LoadAll("Prefabs/Map");
        for (int i = 0; i < mapObjs.Length; i++)
        {
            MapPrefList.Add(mapObjs[i] as GameObject);
        }
        Debug.Log("读取角色和建筑预制体完毕");
        //加载dots数据
        InitDotsHandler();
    }

    public override void Destory()
    {
        Debug.Log("自动销毁");
        base.Destory();
        // Persistent NativeArrays and the blob store are not freed automatically, so each is
        // disposed here.
        RolePrefNameIndex.Dispose();
        RolePrefEntities.Dispose();
        BuildPrefNameIndex.Dispose();
        BuildPrefEntities.Dispose();
        MapPrefNameIndex.Dispose();
        mapPrefEntities.Dispose();
        _blobAssetStore.Dispose();
    }
    /// <summary>
    /// 辅助
    /// </summary>
    private void InitDotsHandler()
    {
        DstManager = World.DefaultGameObjectInjectionWorld.EntityManager;
        _blobAssetStore = new BlobAssetStore();
        // Every conversion below shares this blob store, which is therefore kept alive until
        // Destory.
        _settings = GameObjectConversionSettings.FromWorld(World.DefaultGameObjectInjectionWorld, _blobAssetStore);

        roleHandler = World.DefaultGameObjectInjectionWorld.GetOrCreateSystem<DOTS_RoleAndBuildHandler>();
        //转换角色预制体
        RolePrefNameIndex = new NativeArray<FixedString32>(RolePrefList.Count, Allocator.Persistent);
        RolePrefEntities = new NativeArray<Entity>(RolePrefList.Count, Allocator.Persistent);
        for (int i = 0; i < RolePrefList.Count; i++)
        {
            RolePrefNameIndex[i] = RolePrefList[i].name;
            //添加进入一个dots的实体
            RolePrefEntities[i] = GameObjectConversionUtility.ConvertGameObjectHierarchy(RolePrefList[i], _settings);
        }
        //转换建筑预制体
        BuildPrefNameIndex = new NativeArray<FixedString32>(BuildPrefList.Count, Allocator.Persistent);
        BuildPrefEntities = new NativeArray<Entity>(BuildPrefList.Count, Allocator.Persistent);
        for (int i = 0; i < BuildPrefList.Count; i++)
        {
            BuildPrefNameIndex[i] = BuildPrefList[i].name;
            //添加进入一个dots的实体
            BuildPrefEntities[i] = GameObjectConversionUtility.ConvertGameObjectHierarchy(BuildPrefList[i], _settings);
        }
        //地图预制体
        MapPrefNameIndex = new NativeArray<int>(MapPrefList.Count, Allocator.Persistent);
        mapPrefEntities = new NativeArray<Entity>(MapPrefList.Count, Allocator.Persistent);

        // Map prefabs are stored at their MapBlockType value, not at their list position. Names
        // that don't parse are skipped, and their slots keep the zeroed default.
        for (int i = 0; i < MapPrefList.Count; i++)
        {
            MapBlockType type;
            if (Enum.TryParse(MapPrefList[i].name, out type))
            {
                MapPrefNameIndex[(int)type] = i;
                //添加进入一个dots的实体
                mapPrefEntities[(int)type] = GameObjectConversionUtility.ConvertGameObjectHierarchy(MapPrefList[i], _settings);
            }
        }
    }
    /// <summary>
    /// 获取动态角色原型
    /// </summary>
    private Role CardToRole(Card card, Vector3 pos, POR por)
    {
        // Checks the cache for this side first. Cache misses build the Role from the card's
        // RoleCard items and store it under the card's CID.
        Role role = new Role();
        bool found = false;
        switch (por)
        {
            case POR.Player:
                found = curRoleData_Player.TryGetValue(card.CID, out role);
                break;
            case POR.Enemy:
                found = curRoleData_Enemy.TryGetValue(card.CID, out role);
                break;
        }
        if (!found)//找不到
        {
            role = new Role();

            role.CID = card.CID;
            foreach (var item in card.Modles)
            {
                if (item == null) continue;
                // Items that are not RoleCard are ignored. If a card holds several RoleCards, each
                // later one overwrites the fields set by the earlier ones.
                if (item is RoleCard) //参数卡
                {
                    var roleCard = item as RoleCard;
                    role.Num = roleCard.RoleNum;
                    role.RParam.RType = roleCard.roleType;
                    role.RParam.Por = por;
                    // Speed is given in blocks, so MoveSpeed 3 becomes 3 × blockW world units.
                    role.RParam.MoveSd = roleCard.MoveSpeed * MapManager.blockW;
                    role.RParam.HP = roleCard.HP;
                    role.RParam.Atk = roleCard.Damage;
                    role.RParam.AtkRange = roleCard.AttackRange;
                    role.RParam.EyeRange = roleCard.EyeRange;
                    // Stored as seconds per attack: AttackSpeed 1.5 gives about 0.667.
                    role.RParam.AtkSd = 1 / roleCard.AttackSpeed;
                    role.RParam.Crt = roleCard.CritRate;
                    role.RParam.Def = roleCard.Defense;
                    role.RParam.AtkType = roleCard.bulletType;
                    role.RParam.shootDelay = roleCard.shootDelay;
                    role.RParam.shootGap = roleCard.shootGap;

                    role.Por = por;

                    // Finds the role prefab whose name equals roleType. Its index is stored and
                    // used to read the scale and the animation settings from that prefab.
                    role.RParam.PrefIndex = Singleton<RoleAndBuildManager>.Instance.RolePrefNameIndex.IndexOf((FixedString32)roleCard.roleType);
                    var animconfig = Singleton<RoleAndBuildManager>.Instance.RolePrefList[role.RParam.PrefIndex].GetComponent<AnimEXConfigAuthoring>();
                    role.RParam.Scale = Singleton<RoleAndBuildManager>.Instance.RolePrefList[role.RParam.PrefIndex].transform.localScale.x;

                    role.RParam.Size = animconfig.Size;
                    role.RParam.IsOpenShadow = animconfig.OpenShadow;
                    role.RParam.ShadowScale = animconfig.ShadowScale;
                    role.RParam.ShadowOffset = animconfig.ShadowOffset;
                    // Adds 0.05 to the prefab's configured vertical shadow offset.
                    role.RParam.ShadowOffset.y += 0.05f;
                }
            }
            // Reached only on a cache miss, so Add never meets an existing key.
            switch (por)
            {
                case POR.Player:
                    curRoleData_Player.Add(card.CID, role);
                    break;
                case POR.Enemy:
                    curRoleData_Enemy.Add(card.CID, role);
                    break;
            }
        }
        else//如果能找到对应属性，那么直接从缓存里面读取，
        {
            // Cache hit: reads the same entry again through TryGet.
            switch (por)
            {
                case POR.Player:
                    role = curRoleData_Player.TryGet(card.CID);
                    break;
                case POR.Enemy:
                    role = curRoleData_Enemy.TryGet(card.CID);
                    break;
            }
        }
        return role;
    }
    /// <summary>
    /// 创建一个角色
    /// </summary>
    public void CreateRole(Card roleCard, Vector3 pos, POR por)
    {
        // Reads the cached or newly built Role, then spawns Num units around pos as a team.
        var role = CardToRole(roleCard, pos, por);
        //计算初始化半径
        float2 radius = new float2(MapManager.blockW);
        // Counts how many units fit in one block along each axis, at least 1. For example, blockW
        // 1 and Size.x = Size.z = 0.5 give 2 × 2 = 4 slots. Num 3 keeps radius 1, and Num 8 scales
        // it by 8/4 to 2.
        int MinZ = math.max(1, (int)(MapManager.blockW / role.RParam.Size.x));
        int MinX = math.max(1, (int)(MapManager.blockW / role.RParam.Size.z));
        if ((MinZ * MinX) < role.Num)
        {
            radius *= ((float)role.Num / (MinZ * MinX));
        }
        role.RParam.actionType = ActionType.Forward;
        roleHandler.CreatRole(role, pos, SpawnerType.Team, radius);
    }
    /// <summary>
    /// With RoleTypeStr "Null", it returns building data for id. Otherwise it spawns one unit of
    /// that role type at pos and returns data with only Por set.
    /// </summary>
    public RoleData GetBuildParamByBID(Vector3 pos, float rotY, MapBlockType id, POR por, float scale, int level, string RoleTypeStr, ActionType actionType, params string[] arg)
    {
        RoleData Param = new RoleData();
        // Map block types without a case here get only isBuild and Por in the returned data.
        if (RoleTypeStr == "Null")
        {
            switch (id)
            {
                case MapBlockType.Enemy_Tower_Level1:
                    // Needs arg[0], the tower type. It selects the tower card and the building
                    // prefab of that name.
                    var type = arg[0];
                    var cardrole = Singleton<CardManager>.Instance.GetCard(CardType.Tower, type, QualityType.White, StarType.x);

                    foreach (var item in cardrole.Modles)
                    {
                        if (item == null) continue;
                        if (item is RoleCard)
                        {
                            var rolecard = item as RoleCard;
                            Param.RType = rolecard.roleType;
                            Param.Por = por;
                            Param.MoveSd = rolecard.MoveSpeed * MapManager.blockW;
                            Param.HP = rolecard.HP;
                            Param.Atk = rolecard.Damage;
                            Param.AtkRange = rolecard.AttackRange;
                            Param.EyeRange = rolecard.EyeRange;
                            Param.AtkSd = 1 / rolecard.AttackSpeed;
                            Param.Crt = rolecard.CritRate;
                            Param.Def = rolecard.Defense;
                            Param.AtkType = rolecard.bulletType;
                            Param.shootDelay = rolecard.shootDelay;
                            Param.shootGap = rolecard.shootGap;
                        }
                    }
                    Param.BBaseType = id;
                    // Size is fixed here and is not read from the card.
                    Param.Size = new float3(3,4,3);
                    Param.Scale = scale;
                    Param.BTypeStr = type;

                    Param.PreEnetity = BuildPrefEntities[BuildPrefNameIndex.IndexOf((FixedString32)type)];

                    break;
                // Level 2 and level 3 towers use the same fixed values and set no prefab entity.
                case MapBlockType.Enemy_Tower_Level2:
                    Param.BBaseType = id;
                    Param.Atk = 20f;
                    Param.AtkRange = Param.EyeRange = 10;
                    Param.Crt = 0f;
                    Param.AtkSd = 1f;
                    Param.AtkType = AtkType.Far_Single;
                    Param.Def = 0f;
                    Param.HP = 1200;
                    Param.level = 1;
                    Param.MoveSd = 0;
                    Param.Size = new float3(3, 5, 3);
                    Param.Scale = scale;
                    break;
                case MapBlockType.Enemy_Tower_Level3:
                    Param.BBaseType = id;
                    Param.Atk = 20f;
                    Param.AtkRange = Param.EyeRange = 10;
                    Param.Crt = 0f;
                    Param.AtkSd = 1f;
                    Param.AtkType = AtkType.Far_Single;
                    Param.Def = 0f;
                    Param.HP = 1200;
                    Param.level = 1;
                    Param.MoveSd = 0;
                    Param.Size = new float3(3, 5, 3);
                    Param.Scale = scale;
                    break;
                case MapBlockType.Player_castle1:
                    Param.BBaseType = id;
                    Param.Atk = 20f;
                    Param.AtkRange = Param.EyeRange = 7;
                    Param.Crt = 0f;
                    Param.AtkSd = 1f;
                    Param.AtkType = AtkType.Far_Single;
                    Param.Def = 0f;
                    Param.HP = 2000;
                    Param.level = 1;
                    Param.MoveSd = 0;
                    Param.Size = new float3(3, 5, 3);
                    Param.Scale = scale;
                    break;
                case MapBlockType.Enemy_castle1:
                    Param.BBaseType = id;
                    Param.Atk = 20f;
                    Param.AtkRange = Param.EyeRange = 7;
                    Param.Crt = 0f;
                    Param.AtkSd = 1f;
                    Param.AtkType = AtkType.Far_Single;
                    Param.Def = 0f;
                    Param.HP = 4000;
                    Param.level = 1;
                    Param.MoveSd = 0;
                    // shootGap and shootTime are set only for this castle.
                    Param.shootGap = 1;
                    Param.shootTime = 1;
                    Param.Size = new float3(3, 5.5f, 3);
                    Param.Scale = scale;
                    // Needs three args, one per prefab slot. Each entity is filled only when a
                    // building prefab of that name exists, otherwise it keeps its default.
                    Param.BTypeStr = arg[0];
                    Param.BTypeStr1 = arg[1];
                    Param.BTypeStr2 = arg[2];
                    if (BuildPrefNameIndex.IndexOf((FixedString32)arg[0]) != -1)
                    {
                        Param.PreEnetity = BuildPrefEntities[BuildPrefNameIndex.IndexOf((FixedString32)arg[0])];
                    }
                    if (BuildPrefNameIndex.IndexOf((FixedString32)arg[1]) != -1)
                    {
                        Param.PreEnetity1 = BuildPrefEntities[BuildPrefNameIndex.IndexOf((FixedString32)arg[1])];
                    }
                    if (BuildPrefNameIndex.IndexOf((FixedString32)arg[2]) != -1)
                    {
                        Param.PreEnetity2 = BuildPrefEntities[BuildPrefNameIndex.IndexOf((FixedString32)arg[2])];
                    }
                    break;
                case MapBlockType.Enemy_BossCastle1:
                    Param.BBaseType = id;
                    Param.Atk = 20f;
                    Param.AtkRange = Param.EyeRange = 7;
                    Param.Crt = 0f;
                    Param.AtkSd = 1f;
                    Param.AtkType = AtkType.Far_Single;
                    Param.Def = 0f;
                    Param.HP = 2000;
                    Param.level = 1;
                    Param.MoveSd = 0;
                    Param.Size = new float3(3, 5.5f, 3);
                    Param.Scale = scale;
                    break;
            }
        }
        else
        {
            // Role branch: the unit comes from the white, x-star card for RoleTypeStr, forced to
            // Num 1, and spawned as Single facing rotY with the given action.
            var cardrole= Singleton<CardManager>.Instance.GetCard(CardType.Role, RoleTypeStr, QualityType.White, StarType.x);
            var role= CardToRole(cardrole, pos, por);
            role.Num = 1;
            role.RParam.actionType = actionType;
            float2 radius = new float2(MapManager.blockW);
            roleHandler.CreatRole(role, pos, SpawnerType.Single, radius, rotY);
        }
        if(RoleTypeStr=="Null")
        {
            // Only the building branch marks the result as a building.
            Param.isBuild = true;
        }
        Param.Por = por;
        return Param;
    }
}
