/*
 * On conversion, adds an IntBufferElement dynamic buffer to the entity and appends each valueArray
 * entry in order.
 */
using UnityEngine;
using Unity.Entities;

public class IntBufferElementAuthoring : MonoBehaviour, IConvertGameObjectToEntity
{
    public int[] valueArray;

    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        var buffer = dstManager.AddBuffer<IntBufferElement>(entity);

        foreach (var v in valueArray)
        {
            buffer.Add(new IntBufferElement { Value = v });
        }
    }
}
