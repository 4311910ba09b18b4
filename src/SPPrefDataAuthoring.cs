/*
 * Stores three shared prefabs, Shadow, HP_Green and HP_Red, as their converted entities in one
 * SPPrefData component. Each is first declared as a referenced prefab so that conversion can
 * resolve it.
 */
using System;
using System.Collections.Generic;
using Unity.Collections;
using Unity.Entities;
using Unity.Entities.Hybrid.Internal;
using UnityEngine;
[DisallowMultipleComponent]
internal class SPPrefDataAuthoring : MonoBehaviour, IConvertGameObjectToEntity, IDeclareReferencedPrefabs
{
    public GameObject Shadow;
    public GameObject HP_Green;
    public GameObject HP_Red;


    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        // Each GameObject becomes an entity reference here; SPPrefData fields not assigned below
        // keep their default.
        SPPrefData component = new SPPrefData();
        component.Shadow = conversionSystem.GetPrimaryEntity(Shadow);
        component.HP_Green = conversionSystem.GetPrimaryEntity(HP_Green);
        component.HP_Red = conversionSystem.GetPrimaryEntity(HP_Red);
        dstManager.AddComponentData(entity, component);
    }

    /// <summary>
    /// The list must match the three lookups in Convert; an undeclared prefab may not resolve
    /// there.
    /// </summary>
    public void DeclareReferencedPrefabs(List<GameObject> referencedPrefabs)
    {
        GeneratedAuthoringComponentImplementation.AddReferencedPrefab(referencedPrefabs, Shadow);
        GeneratedAuthoringComponentImplementation.AddReferencedPrefab(referencedPrefabs, HP_Green);
        GeneratedAuthoringComponentImplementation.AddReferencedPrefab(referencedPrefabs, HP_Red);
    }
}
