/*
 * Zeroes the chosen axes of an entity's inverse inertia so that the body cannot spin about those
 * axes.
 */
using UnityEngine;
using Unity.Entities;
using Unity.Physics;

public class SetInertiaInverseBehaviour : MonoBehaviour, IConvertGameObjectToEntity
{
    public bool LockX;
    public bool LockY;
    public bool LockZ;

    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        if (dstManager.HasComponent<PhysicsMass>(entity))
        {
            var mass = dstManager.GetComponentData<PhysicsMass>(entity);
            // An inverse inertia of 0 means infinite inertia on that axis. Axes that are not
            // locked keep their value.
            mass.InverseInertia[0] = LockX ? 0 : mass.InverseInertia[0];
            mass.InverseInertia[1] = LockY ? 0 : mass.InverseInertia[1];
            mass.InverseInertia[2] = LockZ ? 0 : mass.InverseInertia[2];
            dstManager.SetComponentData(entity, mass);
        }
    }
}
