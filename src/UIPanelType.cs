/*
 * Three UI panel kinds: debug, combat and main.
 */
using Unity.Entities;
using UnityEngine;

public enum UIPanelType
{
    DebugPanel,
    CombatPanel,
    MainPanel
}
