/*
 * Converts a GameObject into an entity with VFXAuthoring, storing the Shadow GameObject as its
 * converted entity. DeclareReferencedPrefabs adds Shadow to the conversion set so that
 * GetPrimaryEntity can resolve it.
 */
using System;
using System.Collections.Generic;
using Unity.Collections;
using Unity.Entities;
using Unity.Entities.Hybrid.Internal;
using UnityEngine;
[DisallowMultipleComponent]
internal class VFXAuthoringAuthoring : MonoBehaviour, IConvertGameObjectToEntity, IDeclareReferencedPrefabs
{
    public GameObject Shadow;

    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        VFXAuthoring component = new VFXAuthoring();
        component.Shadow = conversionSystem.GetPrimaryEntity(Shadow);
        dstManager.AddComponentData(entity, component);
    }


    public void DeclareReferencedPrefabs(List<GameObject> referencedPrefabs)
    {
        GeneratedAuthoringComponentImplementation.AddReferencedPrefab(referencedPrefabs, Shadow);
    }
}
