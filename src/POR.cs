/*
 * Four faction values: player, enemy, neutral and other.
 */
using UnityEngine;

public enum POR
{
    Player,
    Enemy,
    Neutral,
    Other
}
