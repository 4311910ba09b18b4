/*
 * Four quality tiers ordered White through Purple, numbered 0 to 3.
 */
using Unity.Entities;
using UnityEngine;

public enum QualityType
{
    White,
    Green,
    Bule,
    Purple
}
