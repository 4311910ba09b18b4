/*
 * Four serializable ECS components used during initialisation. One is a road-sign component with
 * an index, a FixedString32 string, an entity and a cooling time. Two carry only a prefab name,
 * and a magic-area one carries three floats.
 */
using System;
using Unity.Mathematics;
using Unity.Entities;
using UnityEngine;
using Unity.Rendering;
using Unity.Transforms;
using Unity.Collections;

/// <summary>
/// 初始化路标1
/// </summary>
[Serializable]
public struct Component_InitRoadSign1 : IComponentData
{
    public int index;//组编号
    public FixedString32 dirStr;//卡牌组
    public Entity entity;
    public float coolingTime;//冷却时间，如果冷却时间不满，此次路标没生效
}

/// <summary>
/// 初始化路标1
/// </summary>
[Serializable]
public struct Component_InitMagic1 : IComponentData
{
    public FixedString32 PrefanbName;
}
/// <summary>
/// 用于等待单位准备就绪
/// </summary>
[Serializable]
public struct Component_WaitUnitInit1 : IComponentData
{
    /// <summary>
    /// Same field as Component_InitMagic1 but a distinct type, so queries can tell the two apart.
    /// </summary>
    public FixedString32 PrefanbName;
}

/// <summary>
/// 区域选择蒙板，初始化后逻辑运动系统在地图中随机魔法最大影响区域
/// </summary>
[Serializable]
public struct Component_InitMagicArea1 : IComponentData
{
    public float TotalTime;
    public float ScatterSpeed;
    public float ZoneSpeed;
}
