/*
 * Copies nine Inspector values into a ShootInput component on the converted entity.
 */
using System;
using Unity.Mathematics;
using Unity.Entities;
using UnityEngine;
[DisallowMultipleComponent]
internal class ShootInputAuthoring : MonoBehaviour, IConvertGameObjectToEntity
{
     /// <summary>
     /// Hidden in the editor but still serialized, so the component usually starts with
     /// IsShootReady false and CurTime 0 unless values were saved earlier.
     /// </summary>
     [HideInInspector]
    public bool IsShootReady;
    [HideInInspector]
    public float CurTime;
    public AtkType Type;
    public float ShootGap;
    public float BulletSpeed;
    public float BulletHitPower;
    public float BulletLife;
    public float BaseScale;
    
    public float3 Offset;
    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        ShootInput comp = new ShootInput();
        comp.IsShootReady = IsShootReady;
        comp.CurTime = CurTime;
        comp.Type = Type;
        comp.ShootGap = ShootGap;
        comp.BulletSpeed = BulletSpeed;
        comp.BulletHitPower = BulletHitPower;
        comp.BulletLife = BulletLife;
        comp.BaseScale = BaseScale;
        comp.Offset = Offset;
        dstManager.AddComponentData(entity, comp);
    }
}
