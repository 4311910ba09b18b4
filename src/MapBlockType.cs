/*
 * Enumerates map block kinds, numbered implicitly from Null as 0. The groups cover props and
 * foliage, then a road sign, castles and towers, then ground and foliage again, and finally cliff,
 * wall and water pieces.
 */
using Unity.Entities;
using UnityEngine;

public enum MapBlockType
{
    Null,
    Barrel01,
    Barrel02,
    Box,
    Box02,
    Fence,
    Fence02,
    Fence03,
    Flower01,
    Flower02,
    Flower03,
    Flower04,
    Grass01,
    Grass02,
    Grass03,
    Grass04,
    Ladder,
    Mudwall01,
    Mudwall02,
    Mudwall03,
    Mushroom,
    Pilar1,
    Pilar2,
    Pilar3,
    Pilar4,
    Plank,
    Plank2,
    Plank3,
    Plank4,
    rock5,
    rock6,
    rock7,
    rock8,
    Stone01,
    Stone02,
    Stone03,
    Stone04,
    Stone05,
    Stone06,
    Stone07,
    Stone08,
    wall01,
    wall02,

    /// <summary>
    /// Implicit numbering makes RoadSign1 equal 43, so adding or removing any entry above shifts
    /// this value and every later one.
    /// </summary>
    RoadSign1,
    Player_castle1,
    Enemy_castle1,
    Enemy_BossCastle1,
    Enemy_Tower_Level1,
    Enemy_Tower_Level2,
    Enemy_Tower_Level3,

    /// <summary>
    /// Ground is 50, and the last entry, Water04, is 63.
    /// </summary>
    Ground,
    Grasses01,
    Grasses02,
    Grasses03,
    Grasses04,
    Hedge_1,
    Tree_5_Low,
    // 悬崖系列
    Cliff01,
    
    // 墙系列
    Wall3,
    Wall4,

    // 水系列
    Water01,
    Water02,
    Water03,
    Water04
}
