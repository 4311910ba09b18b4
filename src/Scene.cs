/*
 * Plain scene record with ID, version, kind and name, holding an int-keyed dictionary of levels;
 * SceneType has two values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public struct Scene
{
    public string SID;                              // ID
    public int Version;                             // 版本
    public SceneType SType;
    public string SText;                            // 名字
    public Dictionary<int, Level> LevelData;        // 地图数据
}

public enum SceneType
{
    Normal,
    Sp
}
