/*
 * Declares the EventArgs classes that carry data from the simulation systems to EventHandler
 * subscribers. Each handler casts the plain EventArgs back to the type it expects, so sender and
 * receiver must agree on that type. DotsRoleInit_EventArgs, for example, is read by
 * DOTS_GameHandler to pick a spawn effect.
 */
using System;
using UnityEngine;
using Unity.Entities;
using Unity.Mathematics;

namespace DOTSData
{

}
/// <summary>
/// A general bag of values. Which fields are set depends on the event that sends it.
/// </summary>
public class DotsParam_EventArgs : EventArgs
{
    public Entity entity;
    public quaternion rotParam;
    public Vector3 PosParam;
    public float ScaleParam;
    public float FloatParamA;
    public float FloatParamB;
    public float FloatParamC;
    public int IntParamA;
    public int IntParamB;
    public bool BoolParam;
    public string StrParam;

}

public class DotsRoleDead_EventArgs : EventArgs
{
    public int eventType;
    public MapBlockType buildType;
    public Unity.Collections.FixedString32 roleType;
    public float3 pos;
    public Entity entity;
}

public class DotsBuildAttack_EventArgs : EventArgs
{
    public Entity entity;
    public Unity.Collections.FixedString32 buildType;
    public float3 pos;
}

public class DotsRoleInit_EventArgs : EventArgs
{
    public float3 pos;
    /// <summary>
    /// DOTS_GameHandler plays an effect only for Player and Enemy. Other values play nothing.
    /// </summary>
    public POR por;
}
