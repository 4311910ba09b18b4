using Unity.Entities;
using UnityEngine;

/// <summary>
/// None is the default value, so a zero-initialised skill carries no effect.
/// </summary>
public enum MagicType
{
    None,
    BloodRage,      // 血怒 
    Vertigo,        // 眩晕 
    Frozen,         // 冰冻 
    Poison,         // 中毒 
    Burn            // 燃烧 
}
