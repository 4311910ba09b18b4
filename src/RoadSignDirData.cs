/*
 * Serializable component pairing four road sign directions with four fixed-string labels. There is
 * one slot for each sign, numbered 1 to 4.
 */
using Unity.Collections;
using Unity.Entities;

[System.Serializable]
public struct RoadSignDirData : IComponentData
{
    public DirState roadSign1Dir;
    public DirState roadSign2Dir;
    public DirState roadSign3Dir;
    public DirState roadSign4Dir;

    public FixedString32 roadSign1Str;
    public FixedString32 roadSign2Str;
    public FixedString32 roadSign3Str;
    public FixedString32 roadSign4Str;

}
