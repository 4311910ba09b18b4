/*
 * Reads the current level's map JSON into static tables: cube cells, start and end cells, turn
 * cells, road and fork paths, ornaments, buildings and road signs. It wraps them in Map, Level and
 * Scene records and adds a waypoint entity to the default ECS world. The grid size fields set
 * during loading drive the index-to-position helpers GetPos and BlockXYZIndex, which the loader
 * itself uses for every element. Init must fetch the DOTS_MapHandler system before
 * CreateMapByCurData or GetPosByScreenXY is called. GetCubeData and GetCurMapData read the data of
 * the last load.
 */
using System.Collections.Generic;
using UnityEngine;
using Unity.Entities;
using Unity.Transforms;
using Unity.Rendering;
using Unity.Mathematics;
using Unity.Collections;
using System;

public class MapManager : Singleton<MapManager>
{
    /// <summary>
    /// 关卡数量
    /// </summary>
    public static int LevelCount = 5;
    /// <summary>
    /// Maximum ray length passed to the map handler when picking a ground point from a screen
    /// position.
    /// </summary>
    static readonly float RAYCAST_DISTANCE = 500;
    /// <summary>
    /// Grid width and depth in cells and the world size of one cell; each LoadMapData call replaces
    /// these defaults, and GetPos and BlockXYZIndex read whatever values are current.
    /// </summary>
    public static float totalW = 10;
    public static float totalH = 10;
    public static float blockW = 2;

    /// <summary>
    /// Cell indices of the Block_Start and Block_End cells of the last load; both are reset to 0 on
    /// every load, so a map without such a cell reports 0.
    /// </summary>
    public static int startIndex = 0;
    public static int endIndex = 0;

    DOTS_MapHandler mapHandler;
    /// <summary>
    /// Road segments and fork branches as lists of cell indices, replaced by new lists on every
    /// load, so references taken before a reload keep the old data.
    /// </summary>
    public static List<List<int>> Road01Arr = new List<List<int>>();
    public static List<List<int>> Fork1Arr = new List<List<int>>();
    public static List<List<int>> Fork2Arr = new List<List<int>>();
    public static List<List<int>> Fork3Arr = new List<List<int>>();

    /// <summary>
    /// 道路数量
    /// </summary>
    public static int Forks = 0;
    /// <summary>
    /// 所有道路组数量
    /// </summary>
    public static int AllRoadNums = 0;
    static EntityManager DstManager;
    public static bool isLoadedData;
    public static Scene[] _sceneData;
    public static Level _curLevelData;
    public static Map _curMapData;
    public static List<int> tempRoadArr;
    public event EventHandler OnDataLoaded;
    public static void LoadMapData(int index = 0)
    {
        // The flag is set before parsing begins, so it is already true if parsing throws part way.
        isLoadedData = true;
        Debug.Log($"读取地图数据==Level:{GameDataManager.gameParam.curLevel}");
        List<Cube> t2Arr = new List<Cube>();
        List<int> roadArr = new List<int>();
        startIndex = 0;
        endIndex = 0;

        Dictionary<int, Desk> deskData = new Dictionary<int, Desk>();

        Dictionary<int, BuildCreateData> buiData = new Dictionary<int, BuildCreateData>();

        Dictionary<int, RoadSign> roadSignData = new Dictionary<int, RoadSign>();

        List<string> roadDirectionArr = new List<string>();
        // The passed value is replaced: the map file number is curLevel minus one, so level 3
        // reads Data/MapData/jsons/map2Json.
        index = GameDataManager.gameParam.curLevel - 1;
        var jsonData = ReadJson.Instance.Json_MapData("Data/MapData/jsons/map" + index + "Json");
        totalW = jsonData.mapData.mapWH.x;
        totalH = jsonData.mapData.mapWH.y;
        blockW = jsonData.mapData.scale;
        for (int i = 0; i < jsonData.mapData.blockList.Count; i++)
        {
            // Each block is one comma-separated record: prefab type, effect id, cell index,
            // rotation, scale, cube type and cube style; int.Parse and float.Parse throw on a
            // malformed field.
            string[] block = jsonData.mapData.blockList[i].allDataStrs.Split(',');
            int cType = int.Parse(block[0]);
            int cubeTypeIndex = int.Parse(block[1]);
            int index1 = int.Parse(block[2]);
            float rot = float.Parse(block[3]); ;
            float scale = float.Parse(block[4]);
            int blockType = int.Parse(block[5]);
            int blockStyle = int.Parse(block[6]);

            Vector3 pos = GetPos(index1);
            Vector3 pos1 = BlockXYZIndex(index1);
            MapEffectId effectId = (MapEffectId)cubeTypeIndex;
            // Turn cells are appended in blockList order, and a cell's position in roadArr is the
            // number that road and fork strings use to refer to it.
            switch (effectId)
            {
                case MapEffectId.Block_Start:
                    startIndex = index1;
                    break;
                case MapEffectId.Block_End:
                    endIndex = index1;
                    break;
                case MapEffectId.Block_Turn:
                    roadArr.Add(index1);
                    break;
            }
            // Every block becomes a Cube whose prefab entity is looked up by its prefab type
            // index.
            t2Arr.Add(new Cube()
            {
                CID = 1,
                scale = scale,

                Index = index1,
                XYZIndex = pos1,

                Pos = pos,
                Rot = rot,
                CType = (CubeType)blockType,
                CStyle = (CubeStyle)blockStyle,
                CubeTypeIndex = cType,
                entity = Singleton<RoleAndBuildManager>.Instance.MapPrefEntities[cType],

            });
        }

        //道路数据
        Road01Arr = new List<List<int>>();
        Fork1Arr = new List<List<int>>();
        Fork2Arr = new List<List<int>>();
        Fork3Arr = new List<List<int>>();


        Forks = jsonData.mapData.allRoads.forks;

        string[] road = jsonData.mapData.allRoads.road01;
        string[] forks1 = jsonData.mapData.allRoads.forks1;
        string[] forks2 = jsonData.mapData.allRoads.forks2;

        // With no road strings, the main road is a single segment going straight from the start
        // cell to the end cell.
        if (road.Length == 0)
        {
            List<int> r = new List<int>();
            r.Add(startIndex);
            r.Add(endIndex);
            Road01Arr.Add(r);
        }
        // Each road string lists positions in roadArr; the first segment gets the start cell in
        // front and the last gets the end cell appended. Example: roadArr [12, 37, 55] and road
        // ["0,1", "2"] give [[start, 12, 37], [55, end]]; a single string gets both.
        for (int i = 0; i < road.Length; i++)
        {
            string[] strArr = new string[0];
            strArr = road[i].Split(',');
            List<int> r = new List<int>();
            if (i == 0)
            {
                r.Add(startIndex);
            }
            for (int j = 0; j < strArr.Length; j++)
            {
                r.Add(roadArr[int.Parse(strArr[j])]);
            }
            if (i == road.Length - 1)
            {
                r.Add(endIndex);
            }
            Road01Arr.Add(r);
        }


        // Fork strings use the same roadArr positions but add no start or end cell; a string of
        // just -1 is stored as [-1] to mark a branch that ends there.
        for (int i = 0; i < forks1.Length; i++)
        {
            string[] strArr = new string[0];
            strArr = forks1[i].Split(',');
            List<int> r = new List<int>();

            /// 是尽头
            if (strArr.Length == 1 && strArr[0] == "-1")
            {
                r.Add(-1);
            }
            else
            {
                for (int j = 0; j < strArr.Length; j++)
                {
                    r.Add(roadArr[int.Parse(strArr[j])]);
                }
            }

            Fork1Arr.Add(r);
        }
        for (int i = 0; i < forks2.Length; i++)
        {
            string[] strArr = new string[0];
            strArr = forks2[i].Split(',');
            List<int> r = new List<int>();
            /// 是尽头
            if (strArr.Length == 1 && strArr[0] == "-1")
            {
                r.Add(-1);
            }
            else
            {
                for (int j = 0; j < strArr.Length; j++)
                {
                    r.Add(roadArr[int.Parse(strArr[j])]);
                }
            }
            Fork2Arr.Add(r);
        }

        // Main road segment count plus the fork count read from the file.
        AllRoadNums = road.Length + jsonData.mapData.allRoads.forks;

        // Ornaments are keyed by cell index, and Dictionary.Add throws if two records share a
        // cell. The fields are prefab type, map index, cell index, rotation, scale, then the desk,
        // dynamic and collide types.
        for (int i = 0; i < jsonData.mapData.ornamentList.Count; i++)
        {
            string[] data = jsonData.mapData.ornamentList[i].allDataStrs.Split(',');
            int deskTypeIndex = int.Parse(data[0]);
            int mapIndex = int.Parse(data[1]);
            int Index = int.Parse(data[2]);
            float Rot = float.Parse(data[3]);
            float Scale = float.Parse(data[4]);
            int DType = int.Parse(data[5]);
            int DDType = int.Parse(data[6]);
            int DRType = int.Parse(data[7]);

            Vector3 pos = GetPos(Index);
            Vector3 pos1 = BlockXYZIndex(Index);
            deskData.Add(Index, new Desk()
            {
                DeskID = 1,
                scale = Scale,

                Index = Index,
                XYZIndex = pos1,

                Pos = pos,
                Rot = Rot,
                DType = (DeskType)DType,
                DDType = (DeskDynamicType)DDType,
                DCollideType = (DeskCollideType)DRType,
                DeskTypeIndex = deskTypeIndex,
                entity = Singleton<RoleAndBuildManager>.Instance.MapPrefEntities[deskTypeIndex],
            });
        }


        //建筑塔
        for (int i = 0; i < jsonData.mapData.buildingList.Count; i++)
        {
            // Field 8 holds skill IDs joined by '=' and field 10 a raw string. Both go, with
            // position, rotation, stand position, type and action type, to GetBuildParamByBID to
            // build the parameters. Duplicate cells throw as for ornaments.
            string[] data = jsonData.mapData.buildingList[i].allDataStrs.Split(',');
            int blockTypeIndex = int.Parse(data[0]);
            int mapIndex = int.Parse(data[1]);
            int Index = int.Parse(data[2]);
            float Rot = float.Parse(data[3]);
            float Scale = float.Parse(data[4]);
            int por = int.Parse(data[5]);
            int BType = int.Parse(data[6]);
            string[] skillIDs = data[7].Split('=');
            int actionType = int.Parse(data[8]);
            string strData = data[9];

            Vector3 pos = GetPos(Index);
            buiData.Add(Index, new BuildCreateData()
            {
                Index = Index,
                Pos = pos,
                Rot = Rot,
                Scale = Scale,
                BuildTypeIndex = blockTypeIndex,
                Param = Singleton<RoleAndBuildManager>.Instance.GetBuildParamByBID(pos, Rot, (MapBlockType)blockTypeIndex, (POR)por, Scale, BType, strData, (ActionType)actionType, skillIDs),
                entity = Singleton<RoleAndBuildManager>.Instance.MapPrefEntities[blockTypeIndex],
            });
        }
        // Road sign directions are appended in file order to a parallel array, while the signs
        // themselves are keyed by cell index.
        for (int i = 0; i < jsonData.mapData.roadSignList.Count; i++)
        {
            string[] block = jsonData.mapData.roadSignList[i].allDataStrs.Split(',');
            int cubeTypeIndex = int.Parse(block[0]);
            int mapIndex = int.Parse(block[1]);
            int index1 = int.Parse(block[2]);
            float rot = float.Parse(block[3]); ;
            float scale = float.Parse(block[4]);
            string direction = block[5];


            Vector3 pos = GetPos(index1);
            Vector3 pos1 = BlockXYZIndex(index1);
            roadDirectionArr.Add(direction);
            roadSignData.Add(index1, new RoadSign()
            {
                Index = index1,
                XYZIndex = pos1,

                Pos = pos,
                Rot = rot,
                Scale = scale,
                RoadSignTypeIndex = cubeTypeIndex,
                entity = Singleton<RoleAndBuildManager>.Instance.MapPrefEntities[cubeTypeIndex],
            });
        }

        // All cubes go into a single layer, CubeData[0], which is the layer GetCubeData searches.
        _curMapData = new Map()
        {
            MID = "",
            Version = 1,
            Size = new Vector3(totalW, 0, totalH),

            CubeData = new Cube[][] { t2Arr.ToArray() },

            StartIndex = startIndex,
            EndIndex = endIndex,
            Roads = roadArr.ToArray(),

            DeskData = deskData,

            BuidData = buiData,

            RoadSingData = roadSignData,
            RoadSignDirection = roadDirectionArr.ToArray(),
        };
        // The loaded map becomes the only level, under key 0, of a single scene.
        _curLevelData = new Level()
        {
            LID = "1",
            Version = 1,
            LType = LevelType.Normal,
            LText = "Level1",
            MapData = _curMapData,
            UIType = UIPanelType.CombatPanel
        };

        _sceneData = new Scene[] {
                        new Scene
                        {
                            SID = "1234",
                            Version = 1,
                            SType = SceneType.Normal,
                            SText = "Scene1",
                            LevelData = new Dictionary<int, Level>() {
                                { 0, _curLevelData},
                            }
                        }
        };

        // Done last, after all static map data is assigned; each load adds another entity carrying
        // the waypoint blob and the Tag_Inited tag.
        DstManager = World.DefaultGameObjectInjectionWorld.EntityManager;
        var _waypointEntity = DstManager.CreateEntity();
        DstManager.AddComponentData(_waypointEntity, new WaypointPrefData
        {
            waypointBlobAssetRef = WaypointBlobAssetConstructor.InitWayPointByMapData(),
        });
        DstManager.AddComponent<Tag_Inited>(_waypointEntity);
    }
    /// <summary>
    /// Clears only the loaded flag; the parsed tables and the waypoint entity are left in place.
    /// </summary>
    public static void ClearMapData()
    {
        isLoadedData = false;
    }
    /// <summary>
    /// Must run before CreateMapByCurData or GetPosByScreenXY, since both call through mapHandler.
    /// </summary>
    public override void Init()
    {
        base.Init();
        InitDotsHandler();
    }

    void InitDotsHandler()
    {
        mapHandler = World.DefaultGameObjectInjectionWorld.GetOrCreateSystem<DOTS_MapHandler>();
    }


    /// <summary>
    /// 根据地址获取地图格子位置，
    /// 
    /// </summary>
    /// <param name="index"></param>
    public static Vector3 BlockXYZIndex(int index)
    {
        Vector3 re = Vector3.zero;
        // Splits an index into column, layer and row. With a 10 by 10 grid, index 237 leaves 37
        // within its layer, so x = 7, layer y = 2 and z = 3, giving (7, 2, 3).
        float z = index % (totalW * totalH);
        re = new Vector3(z % totalW, (int)(index / (totalW * totalH)), (int)(z / totalW));

        return re;
    }

    public void CreateMapByCurData()
    {
        mapHandler.CreateMapByCurData();
    }

    public static Vector3 GetPos(int index)
    {
        Vector3 re = Vector3.zero;

        // Same decomposition, but centred on the grid and scaled by blockW. With a 10 by 10 grid
        // and blockW 2, index 237 gives x = (7 - 5) * 2 = 4, z = (3 - 5) * 2 = -4 and y = 2 * 2 =
        // 4. x and z use the absolute index, y the signed one.
        re.x = (math.abs(index) % (totalW * totalH) % totalW - totalW / 2) * blockW;
        re.z = ((int)(math.abs(index) % (totalW * totalH) / totalW) - totalH / 2) * blockW;
        re.y = (int)(index / (totalW * totalH)) * blockW;

        return re;
    }
    public Vector3 GetPosByScreenXY(Vector2 SPos)
    {
        // Casts a ray from the main camera through the screen point and asks the map handler for
        // the ground hit within RAYCAST_DISTANCE.
        Ray ray = Camera.main.ScreenPointToRay(SPos);
        return mapHandler.GetGroundPosByRay(ray, RAYCAST_DISTANCE, 5);
    }
    public static int GetStartIndex()
    {
        return startIndex;
    }
    public static int GetEndIndex()
    {
        return endIndex;
    }
    public static Map GetCurMapData()
    {
        return _curMapData;
    }

    public Cube GetCubeData(int index)
    {
        // Linear search of the single cube layer. The first cube with a matching index wins, and
        // an unmatched index returns a Cube with every field at its default.
        Cube[] cubes = _curMapData.CubeData[0];
        Cube cube = new Cube();
        for (int i = 0; i < cubes.Length; i++)
        {
            if (index == cubes[i].Index)
            {
                cube = cubes[i];
                break;
            }
        }
        return cube;
    }
}
