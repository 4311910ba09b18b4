/*
 * Converts the GameObject into an entity that carries an EntityKiller countdown set from the
 * TimeToDie field.
 */
using UnityEngine;
using Unity.Entities;

public class EntityKillerBehaviour : MonoBehaviour, IConvertGameObjectToEntity
{
    public int TimeToDie;

    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        dstManager.AddComponentData(entity, new EntityKiller() { TimeToDie = TimeToDie });
    }
}
