/*
 * Seven haptic feedback kinds: selection, three result notices and three impact strengths.
 */
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.UI;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { Selection, Success, Warning, Failure, LightImpact, MediumImpact, HeavyImpact }
}
