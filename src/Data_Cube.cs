/*
 * Enums for a grid cell's shape and surface style, plus the Cube record of one cell: ids, entity,
 * scale, indices, position, rotation and both enum values.
 */
using Unity.Entities;
using UnityEngine;

public enum CubeType//--多边形状
{
    Square,
    Slope,
    Stairs,       //多方向
    Bridge,   //可多角度
    Circle,
    SemiCircle,//多方向
    QuarterCircle,//多方向
}

public enum CubeStyle//--多边形状
{
    Grassland,
    Soil,
    Brick,
    Stone,
    Wood,
    Snowfield,
    Water,
    Lava,
}

/// <summary>
/// 单个格子的格子的数据
/// </summary>
public struct Cube
{
    public int CID;
    public Entity entity;
    public float scale;
    public int Index;
    public Vector3 XYZIndex;
    public Vector3 Pos;
    public float Rot;
    public CubeType CType;//格子形状
    public CubeStyle CStyle;//格子贴图
    public int CubeTypeIndex;//多方向记录方向；多角度记录角度数值
}
