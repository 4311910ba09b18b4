/*
 * Plain data for one placed map object: its identifiers, entity, transform values, and three enum
 * classifications for its kind, dynamic or static behaviour, and collision.
 */
using Unity.Entities;
using UnityEngine;

public struct Desk 
{
    // 格子占用类型
    public int DeskID;
    public Entity entity;
    public float scale;
    public int Index;
    public Vector3 XYZIndex;
    public Vector3 Pos;
    public float Rot;
    public DeskType DType;
    public DeskDynamicType DDType;
    public DeskCollideType DCollideType;

    public int DeskTypeIndex;
}

public enum DeskType
{
    Grass,
    Tree,
    Stone,
    Fence,
    Cube,
    Pillar
}

public enum DeskDynamicType
{
    Dynamic,
    Static
}

public enum DeskCollideType
{
    /// <summary>
    /// False is 0 and True is 1, so an int cast gives 0 or 1.
    /// </summary>
    False,
    True,
}
