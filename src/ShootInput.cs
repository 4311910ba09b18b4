using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

/// <summary>
/// ShootGap is the inverse of attack speed; for example, 2 attacks per second gives 0.5.
/// </summary>
public struct ShootInput : IComponentData
{
    [HideInInspector] 
    public bool IsShootReady;
    [HideInInspector]
    public float CurTime;   // 每间隔一段时间就开始发射攻击
    
    // 以下为子弹的全局数据，具体使用方式在SpawnBulletSystem里

    //子弹的类型 1直线 2抛物线3尾追
    public AtkType Type;
    
    //发射的间隔时间(1/攻速即可)
    public  float ShootGap;
    
    // 移速度
    public  float BulletSpeed;

    // 伤害加成
    public  float BulletHitPower;

    // 子弹存在时间
    public  float BulletLife;

    // 基础缩放值
    public  float BaseScale;

    // 偏移值
    public  float3 Offset;
}
