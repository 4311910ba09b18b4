/*
 * Component holding a map ID as a fixed-size string, so it stays unmanaged.
 */
using Unity.Entities;
using Unity.Collections;

public struct MapSpawnerData : IComponentData
{
    // 地图ID
    public FixedString32 MID;
}
