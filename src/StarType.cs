/*
 * Star ratings where x is 0 and each A-string's value equals its letter count, 1 to 4.
 */
using Unity.Entities;
using UnityEngine;

public enum StarType
{
    x,
    A,
    AA,
    AAA,
    AAAA
}
