/*
 * Copies the VFX type and the hidden IsInited and scale values into VFXData; on a new component
 * those hidden values convert as false and 0.
 */
using System;
using Unity.Mathematics;
using Unity.Entities;
using UnityEngine;
[DisallowMultipleComponent]
internal class VFXDataAuthoring : MonoBehaviour, IConvertGameObjectToEntity
{
    public VFXType type;
    [HideInInspector]
    public bool IsInited;
    [HideInInspector]
    public float scale;
    
    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        VFXData comp = new VFXData();
        comp.type = type;
        comp.IsInited = IsInited;
        comp.scale = scale;
        dstManager.AddComponentData(entity, comp);
    }
}
