/*
 * On conversion, adds a RoadSignIntBufferElementData dynamic buffer to the entity and appends each
 * valueArr entry in order. The attributes allow one such component per GameObject and require
 * entity conversion.
 */
using Unity.Entities;
using UnityEngine;

[DisallowMultipleComponent]
[RequiresEntityConversion]
public class IntBufferElementDataAuthoring : MonoBehaviour, IConvertGameObjectToEntity
{
    public int[] valueArr;
    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        var buffer = dstManager.AddBuffer<RoadSignIntBufferElementData>(entity);
        foreach (var v in valueArr)
        {
            buffer.Add(new RoadSignIntBufferElementData { Value = v });
        }
    }
}
