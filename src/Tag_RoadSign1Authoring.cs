/*
 * During conversion, adds a default Tag_RoadSign1 to the entity, at most once per GameObject.
 */
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

[DisallowMultipleComponent]
internal class Tag_RoadSign1Authoring : MonoBehaviour, IConvertGameObjectToEntity
{
    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        dstManager.AddComponentData(entity, new Tag_RoadSign1());
    }
}
