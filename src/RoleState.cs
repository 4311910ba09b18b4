/*
 * Eight role states from Idle through Dead, numbered 0 to 7 in declaration order.
 */
using Unity.Entities;
using UnityEngine;

public enum RoleState
{
    Idle,
    Run,
    Follow,
    Attack,
    Init,
    Cheer,
    Stop,
    Dead
}
