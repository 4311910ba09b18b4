/*
 * Converts a GameObject into an entity carrying MarkAuthoring, with Shadow set to the converted
 * entity of the Shadow GameObject. DeclareReferencedPrefabs puts Shadow into the conversion set so
 * that lookup can resolve it.
 */
using System.Collections.Generic;
using Unity.Entities;
using Unity.Entities.Hybrid.Internal;
using UnityEngine;

[DisallowMultipleComponent]
internal class MarkAuthoringAuthoring : MonoBehaviour, IConvertGameObjectToEntity, IDeclareReferencedPrefabs
{
    public GameObject Shadow;

    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        MarkAuthoring component = new MarkAuthoring();
        component.Shadow = conversionSystem.GetPrimaryEntity(Shadow);
        dstManager.AddComponentData(entity, component);
    }

    public void DeclareReferencedPrefabs(List<GameObject> referencedPrefabs)
    {
        GeneratedAuthoringComponentImplementation.AddReferencedPrefab(referencedPrefabs, Shadow);
    }
}
