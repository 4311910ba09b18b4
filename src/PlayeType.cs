/*
 * Two-value side enum separating the local player, Me, from Enemy.
 */
using Unity.Entities;
using UnityEngine;

public enum PlayeType
{
    Me,
    Enemy
}
