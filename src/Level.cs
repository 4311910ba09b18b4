/*
 * Plain level record bundling its map and UI panel kind, plus a six-value enum of level kinds.
 */
using UnityEngine;
public struct Level
{
    public string LID;
    public int Version;
    public LevelType LType;
    public string LText;
    public Map MapData;
    public UIPanelType UIType;
}

public enum LevelType
{
    Normal,
    Gift,
    Shop,
    Mystery,
    Custom,
    SP

}
