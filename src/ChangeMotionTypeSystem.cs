/*
 * Counts down a timer on each entity with ChangeMotionType and a RenderMesh, and when it runs out
 * moves the body one step around the cycle Dynamic → Kinematic → Static → Dynamic. Each step adds
 * or removes physics components and copies the material from a reference entity to show the new
 * state. All changes are queued on PostUpdateCommands, so they apply after the ForEach ends.
 */
using UnityEngine;
using Unity.Entities;
using Unity.Rendering;
using Unity.Physics;
using Unity.Physics.Authoring;
using Unity.Transforms;

[UpdateInGroup(typeof(InitializationSystemGroup))]
public class ChangeMotionTypeSystem : ComponentSystem
{
    protected override void OnUpdate()
    {
        Entities.
            WithAll<ChangeMotionType, RenderMesh>().
            ForEach((Entity entity, ref ChangeMotionType modifier) =>
            {
                modifier.LocalTime -= UnityEngine.Time.deltaTime;
                // With TimeToSwap of 2, about two seconds of frames pass before the timer reaches
                // zero or below and a swap happens.
                if (modifier.LocalTime > 0)
                {
                    return;
                }
                // The timer is reset rather than reduced by the overshoot, so any time past zero
                // is dropped.
                modifier.LocalTime = modifier.TimeToSwap;
                RenderMesh renderMesh = World.EntityManager.GetSharedComponentData<RenderMesh>(entity);
                var material = renderMesh.material;
                switch (modifier.MotionType)
                {
                    case BodyMotionType.Dynamic:
                        // Dropping PhysicsMass leaves the body with velocity but no mass, the
                        // state recorded below as Kinematic.
                        PostUpdateCommands.RemoveComponent<PhysicsMass>(entity);
                        material = World.EntityManager.GetSharedComponentData<RenderMesh>(modifier.EntityKinematic).material;

                        modifier.MotionType = BodyMotionType.Kinematic;
                        break;
                    case BodyMotionType.Kinematic:
                        // With velocity also gone, only the collider remains, recorded as Static.
                        PostUpdateCommands.RemoveComponent<PhysicsVelocity>(entity);
                        material = World.EntityManager.GetSharedComponentData<RenderMesh>(modifier.EntityStatic).material;

                        modifier.MotionType = BodyMotionType.Static;
                        break;
                    case BodyMotionType.Static:
                        // Every return to Dynamic sets the stored upward speed to 5, so the body
                        // is thrown up when it wakes.
                        modifier.DynamicVelocity.Linear.y = 5;
                        PostUpdateCommands.AddComponent<PhysicsVelocity>(entity, modifier.DynamicVelocity);
                        PostUpdateCommands.AddComponent<PhysicsMass>(entity, modifier.DynamicMass);
                        material = World.EntityManager.GetSharedComponentData<RenderMesh>(modifier.EntityDynamic).material;

                        modifier.MotionType = BodyMotionType.Dynamic;
                        break;
                }
                renderMesh.material = material;
                // A shared component changes the entity's chunk, so it is set through the command
                // buffer and not directly.
                PostUpdateCommands.SetSharedComponent(entity, renderMesh);
            });
    }
}
