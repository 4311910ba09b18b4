/*
 * Plain map record: size, a jagged cube grid, start and end indices, road indices, and int-keyed
 * dictionaries of placed objects.
 */
using System.Collections.Generic;
using Unity.Entities;
using UnityEngine;

public struct Map
{
    public string MID;
    public int Version;
    public Vector3 Size;
    public Cube[][] CubeData;
    public int StartIndex;
    public int EndIndex;
    public int[] Roads;
    /// <summary>
    /// Copies of this struct share these dictionaries and arrays, since they are reference types.
    /// </summary>
    public Dictionary<int, Desk> DeskData;
    public Dictionary<int, BuildCreateData> BuidData;
    public Dictionary<int, RoadSign> RoadSingData;
    public Dictionary<int, Item> ItemData;
    public string[] RoadSignDirection;

}
