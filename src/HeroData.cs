/*
 * Plain struct, not an ECS component, wrapping one integer hero identifier.
 */
using Unity.Entities;
using UnityEngine;

public struct HeroData
{
    public int HeroID;
}
