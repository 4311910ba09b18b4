/*
 * Loads JSON text assets from Unity's Resources folder and turns them into serializable data
 * classes, either a map (blocks, ornaments, buildings, road signs and roads) or a level-select
 * screen. A single shared instance, created on first use, exposes two loader methods. Each returns
 * null and logs a message when the asset cannot be found.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReadJson
{
    static ReadJson _instance;
    public static ReadJson Instance
    {
        get
        {
            // The instance is built on first access and then reused by every later caller.
            if (_instance == null)
            {
                _instance = new ReadJson();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 读取地图数据
    /// </summary>
    /// <param name="path">文件路径</param>
    public MapDataMessage Json_MapData(string path = "")
    {
        // Resources.Load expects a path relative to a Resources folder, written without the file
        // extension.
        var data = Resources.Load<TextAsset>(path);
        if (data != null)
        {
            // JsonUtility fills only public fields whose names match JSON keys; unmatched keys are
            // ignored and absent keys keep default values.
            return JsonUtility.FromJson<MapDataMessage>(data.text.ToString());
        }
        else
        {
            Debug.Log("Can not load data_MapSystem");
            // Callers must check for null before using the result.
            return null;
        }
    }
    /// <summary>
    /// 读取地图关卡数据
    /// </summary>
    /// <param name="path">文件路径</param>
    public LevelSelectData Json_LevelSelectData(string path = "")
    {
        var data = Resources.Load<TextAsset>(path);
        if (data != null)
        {
            return JsonUtility.FromJson<LevelSelectData>(data.text.ToString());
        }
        else
        {
            Debug.Log("Can not load data_LevelSelectData==" + path);
            return null;
        }
    }

    /// <summary>
    /// Nested classes need the Serializable attribute so JsonUtility can fill them as nested
    /// objects and list elements.
    /// </summary>
    [System.Serializable]
    public class MapDataMessage
    {
        public string map_name;
        public MapData mapData;
    }
    [System.Serializable]
    public class MapData
    {
        public int mapId;
        /// <summary>
        /// Read from a JSON object with x and y fields.
        /// </summary>
        public Vector2 mapWH;
        public float scale;
        public List<BlockData> blockList;
        public List<OrnamentData> ornamentList;
        public List<BuildingData> buildingList;
        public List<RoadSignData> roadSignList;
        public AllRoadsData allRoads;
    }
    [System.Serializable]
    public class AllRoadsData
    {
        public string[] road01;
        public int forks;
        public string[] forks1;
        public string[] forks2;
    }
    [System.Serializable]
    public class BlockData
    {
        public string allDataStrs;
        public int blockId, signId;
        public float rotationY, scale;
        public int totalIndex, type, style;
    }
    [System.Serializable]
    public class OrnamentData
    {
        public string allDataStrs;
        public int blockId, signId;
        public float rotationY;
        public int totalIndex, type, dynamicType;
    }

    [System.Serializable]
    public class BuildingData
    {
        public string allDataStrs;
        public int blockId, signId;
        public float rotationY;
        public int totalIndex;
        public int buildPOR;
    }
    [System.Serializable]
    public class RoadSignData
    {
        public string allDataStrs;
        public int blockId, signId;
        public float rotationY;
        public int totalIndex;
        public string directions;
    }

    [System.Serializable]
    public class LevelSelectData
    {
        public float ScrollViewHeight;
        public List<LevelBtnList> levelBtnLists;
    }
    [System.Serializable]
    public class LevelBtnList
    {
        public string AllDataStr;
    }



}
