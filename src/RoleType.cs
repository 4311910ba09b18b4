/*
 * Role kinds numbered implicitly: Null is 0, non-enemy roles are 1 to 10, Enemy_ entries are 11 to
 * 20, Build_ entries are 21 and 22, and towers are 23 to 25.
 */
using Unity.Entities;
using UnityEngine;

public enum RoleType
{
    Null,
    Chicken,
    Rabbit,
    Cow,
    Sheep,
    Dog,
    Hamster,
    Panda,
    Cat,
    Angry,
    Jenny,
    Enemy_Skeleton,
    Enemy_Nothic,
    Enemy_Orcs,
    Enemy_Evil_Magen,
    Enemy_Mouse,
    Enemy_Pumkin,
    Enemy_RobotA,
    Enemy_RobotB,
    Enemy_Stone,
    Enemy_Tiger,

    Build_Ore,
    Build_Barracks,

    // 建筑
    Tower_BowArrow,         // 弓箭塔
    Tower_DoubleTube,       // 双筒塔
    Tower_Poison,           // 毒雾塔

}
