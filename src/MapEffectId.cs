/*
 * Four effect ids, with Null at 0 followed by three block effects.
 */
using Unity.Entities;
using UnityEngine;

// 地图效果类型
public enum MapEffectId
{
    Null,
    Block_Start,
    Block_End,
    Block_Turn
}
