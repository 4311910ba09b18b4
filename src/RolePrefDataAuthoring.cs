/*
 * Gathers eleven role prefab GameObjects set in the Inspector into one RolePrefData component,
 * storing each one as its converted entity. DeclareReferencedPrefabs lists the same eleven objects
 * so that conversion includes them before Convert looks them up with GetPrimaryEntity. The two
 * methods must stay in step. A prefab added to Convert but not declared may fail to resolve, and
 * one declared but not assigned is converted yet never stored.
 */
using System;
using System.Collections.Generic;
using Unity.Collections;
using Unity.Entities;
using Unity.Entities.Hybrid.Internal;
using UnityEngine;

[DisallowMultipleComponent]
internal class RolePrefDataAuthoring : MonoBehaviour, IConvertGameObjectToEntity, IDeclareReferencedPrefabs
{
    /// <summary>
    /// Each field feeds the RolePrefData field of the same name. Convert and
    /// DeclareReferencedPrefabs each name every field exactly once.
    /// </summary>
    public GameObject Chicken_A;
    public GameObject Dog_A;
    public GameObject Cat_A;
    public GameObject Cow_A;
    public GameObject Hamster_A;
    public GameObject Sheep_A;
    public GameObject Rabbit_A;
    public GameObject Skeleton;
    public GameObject Nothic;
    public GameObject Orcs;
    public GameObject Evil_Mage;

    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        // Starts from a new RolePrefData, so any RolePrefData field not assigned below keeps its
        // default Entity value.
        RolePrefData component = new RolePrefData();
        component.Chicken_A = conversionSystem.GetPrimaryEntity(Chicken_A);
        component.Dog_A = conversionSystem.GetPrimaryEntity(Dog_A);
        component.Cat_A = conversionSystem.GetPrimaryEntity(Cat_A);
        component.Cow_A = conversionSystem.GetPrimaryEntity(Cow_A);
        component.Hamster_A = conversionSystem.GetPrimaryEntity(Hamster_A);
        component.Sheep_A = conversionSystem.GetPrimaryEntity(Sheep_A);
        component.Rabbit_A = conversionSystem.GetPrimaryEntity(Rabbit_A);
        component.Skeleton = conversionSystem.GetPrimaryEntity(Skeleton);
        component.Nothic = conversionSystem.GetPrimaryEntity(Nothic);
        component.Orcs = conversionSystem.GetPrimaryEntity(Orcs);
        component.Evil_Mage = conversionSystem.GetPrimaryEntity(Evil_Mage);
        dstManager.AddComponentData(entity, component);
    }

    public void DeclareReferencedPrefabs(List<GameObject> referencedPrefabs)
    {
        // This order matches the assignment order in Convert, which makes a missed field easier to
        // spot when adding a prefab.
        GeneratedAuthoringComponentImplementation.AddReferencedPrefab(referencedPrefabs, Chicken_A);
        GeneratedAuthoringComponentImplementation.AddReferencedPrefab(referencedPrefabs, Dog_A);
        GeneratedAuthoringComponentImplementation.AddReferencedPrefab(referencedPrefabs, Cat_A);
        GeneratedAuthoringComponentImplementation.AddReferencedPrefab(referencedPrefabs, Cow_A);
        GeneratedAuthoringComponentImplementation.AddReferencedPrefab(referencedPrefabs, Hamster_A);
        GeneratedAuthoringComponentImplementation.AddReferencedPrefab(referencedPrefabs, Sheep_A);
        GeneratedAuthoringComponentImplementation.AddReferencedPrefab(referencedPrefabs, Rabbit_A);
        GeneratedAuthoringComponentImplementation.AddReferencedPrefab(referencedPrefabs, Skeleton);
        GeneratedAuthoringComponentImplementation.AddReferencedPrefab(referencedPrefabs, Nothic);
        GeneratedAuthoringComponentImplementation.AddReferencedPrefab(referencedPrefabs, Orcs);
        GeneratedAuthoringComponentImplementation.AddReferencedPrefab(referencedPrefabs, Evil_Mage);
    }
}
