/*
 * Enumerates five item categories as plain integer-backed values.
 */
using Unity.Entities;
using UnityEngine;

public enum ItemType
{
    Icon,
    Power,
    Card,
    Buff,
    SP
}
