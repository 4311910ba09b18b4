/*
 * Converts a GameObject into an entity with HpData. The parentEntity GameObject is turned into its
 * converted entity, and the timing, progress, scale and offset values are copied as they are.
 */
using System;
using System.Collections.Generic;
using Unity.Mathematics;
using Unity.Entities;
using Unity.Entities.Hybrid.Internal;
using UnityEngine;
using Unity.Rendering;
using Unity.Transforms;
using Unity.Collections;

[DisallowMultipleComponent]
internal class HpDataAuthoring : MonoBehaviour, IConvertGameObjectToEntity, IDeclareReferencedPrefabs
{
    public GameObject parentEntity;
    public float curTime;
    public float curProgress;
    public float3 orgScale;
    public float3 offsetPos;

    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        HpData component = new HpData();
        // GetPrimaryEntity swaps the GameObject reference for the entity made from it, since a
        // component can store only an Entity.
        component.parentEntity = conversionSystem.GetPrimaryEntity(parentEntity);
        component.curTime = curTime;
        component.curProgress = curProgress;
        component.orgScale = orgScale;
        component.offsetPos = offsetPos;
        dstManager.AddComponentData(entity, component);
    }

    public void DeclareReferencedPrefabs(List<GameObject> referencedPrefabs)
    {
        // Registering parentEntity adds it to the conversion set, so that GetPrimaryEntity in
        // Convert can resolve it when it is a prefab.
        GeneratedAuthoringComponentImplementation.AddReferencedPrefab(referencedPrefabs, parentEntity);
    }
}
