// Stand-in for Unity.Physics: velocities move entities each step; ray casts hit box colliders, nearest first.
using System.Collections.Generic;
using System.Linq;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;

namespace Unity.Physics
{
    /// <summary>
    /// Unlike Unity Physics, whose step applies gravity and resolves contacts, StepPhysicsWorld
    /// here only adds each entity's velocity times delta time to its Translation and Rotation, and
    /// boxes are the only collider shape that ray casts can hit.
    /// </summary>
    public struct PhysicsVelocity : IComponentData { public float3 Linear; public float3 Angular; }
    public struct PhysicsMass : IComponentData
    {
        public float InverseMass;
        public float3 InverseInertia;
    }

    public struct CollisionFilter
    {
        public uint BelongsTo, CollidesWith;
        public int GroupIndex;
        public static CollisionFilter Default => new CollisionFilter { BelongsTo = 0xffffffff, CollidesWith = 0xffffffff };
        /// <summary>
        /// A negative GroupIndex shared by both filters does not block the collision here as it
        /// does in Unity Physics; it falls through to the mask test.
        /// </summary>
        public static bool IsCollisionEnabled(CollisionFilter a, CollisionFilter b) =>
            a.GroupIndex > 0 && a.GroupIndex == b.GroupIndex || (a.BelongsTo & b.CollidesWith) != 0 && (b.BelongsTo & a.CollidesWith) != 0;
    }

    /// <summary>A box collider (centre and size in the entity's space).</summary>
    public struct BoxColliderData
    {
        public float3 Center, Size;
        public CollisionFilter Filter;
        public static BlobAssetReference<BoxColliderData> Create(float3 center, float3 size) =>
            BlobAssetReference<BoxColliderData>.Create(new BoxColliderData { Center = center, Size = size, Filter = CollisionFilter.Default });
    }
    public struct PhysicsCollider : IComponentData
    {
        public BlobAssetReference<BoxColliderData> Value;
        public bool IsValid => Value.IsCreated;
    }

    public struct RaycastInput { public float3 Start, End; public CollisionFilter Filter; }
    public struct RaycastHit
    {
        public Entity Entity;
        public float3 Position, SurfaceNormal;
        public float Fraction;
        public int RigidBodyIndex;
    }
    public struct RigidBody { public Entity Entity; public float3 Position; public quaternion Rotation; public BoxColliderData Box; }

    public class CollisionWorld
    {
        internal readonly List<RigidBody> bodies = new List<RigidBody>();
        public int NumBodies => bodies.Count;

        public bool CastRay(RaycastInput input, out RaycastHit closest)
        {
            var all = new List<RaycastHit>();
            bool hit = CastRay(input, all);
            closest = hit ? all.OrderBy(h => h.Fraction).First() : default;
            return hit;
        }
        /// <summary>Every hit along the ray, nearest first.</summary>
        public bool CastRay(RaycastInput input, List<RaycastHit> hits)
        {
            for (int i = 0; i < bodies.Count; i++)
            {
                var b = bodies[i];
                if (!CollisionFilter.IsCollisionEnabled(input.Filter, b.Box.Filter)) continue;
                // ray into the body's space
                var inv = math.inverse(b.Rotation);
                float3 s = math.mul(inv, input.Start - b.Position) - b.Box.Center, d = math.mul(inv, input.End - input.Start);
                float3 half = b.Box.Size * 0.5f;
                float tmin = 0, tmax = 1;
                int axis = -1; float sign = 0;
                bool miss = false;
                for (int a = 0; a < 3 && !miss; a++)
                {
                    if (math.abs(d[a]) < 1e-9f) { if (s[a] < -half[a] || s[a] > half[a]) miss = true; continue; }
                    float t1 = (-half[a] - s[a]) / d[a], t2 = (half[a] - s[a]) / d[a];
                    float sg = -1;
                    if (t1 > t2) { var x = t1; t1 = t2; t2 = x; sg = 1; }
                    if (t1 > tmin) { tmin = t1; axis = a; sign = sg; }
                    tmax = math.min(tmax, t2);
                    if (tmin > tmax) miss = true;
                }
                if (miss) continue;
                float3 n = float3.zero;
                if (axis >= 0) n[axis] = sign;
                hits.Add(new RaycastHit { Entity = b.Entity, Fraction = tmin, Position = math.lerp(input.Start, input.End, tmin), SurfaceNormal = math.mul(b.Rotation, n), RigidBodyIndex = i });
            }
            // Hits are sorted nearest first here, whereas Unity's all-hits collector returns them
            // in no set order.
            hits.Sort((x, y) => x.Fraction.CompareTo(y.Fraction));
            return hits.Count > 0;
        }
    }
    public struct PhysicsWorld
    {
        internal CollisionWorld world;
        public CollisionWorld CollisionWorld => world ??= new CollisionWorld();
        public int NumBodies => CollisionWorld.NumBodies;
        public bool CastRay(RaycastInput input, out RaycastHit hit) => CollisionWorld.CastRay(input, out hit);
    }
}

namespace Unity.Physics.Systems
{
    /// <summary>Collects every entity with a PhysicsCollider into the collision world.</summary>
    [UpdateInGroup(typeof(SimulationSystemGroup))]
    public class BuildPhysicsWorld : SystemBase
    {
        public PhysicsWorld PhysicsWorld = new PhysicsWorld { world = new CollisionWorld() };
        protected override void OnUpdate()
        {
            var cw = PhysicsWorld.CollisionWorld;
            cw.bodies.Clear();
            var store = World.store;
            foreach (var e in store.All())
            {
                var r = store.Get(e);
                if (r.Has(typeof(Prefab)) || r.Has(typeof(Disabled)) || !r.Has(typeof(PhysicsCollider))) continue;
                var col = (PhysicsCollider)r.components[typeof(PhysicsCollider)];
                if (!col.IsValid) continue;
                float3 pos; quaternion rot;
                if (r.Has(typeof(LocalToWorld)) && r.Has(typeof(Parent))) { var l = (LocalToWorld)r.components[typeof(LocalToWorld)]; pos = l.Position; rot = l.Rotation; }
                else
                {
                    pos = r.Has(typeof(Translation)) ? ((Translation)r.components[typeof(Translation)]).Value : float3.zero;
                    rot = r.Has(typeof(Rotation)) ? ((Rotation)r.components[typeof(Rotation)]).Value : quaternion.identity;
                }
                var box = col.Value.Value;
                if (r.Has(typeof(NonUniformScale))) box.Size *= ((NonUniformScale)r.components[typeof(NonUniformScale)]).Value;
                cw.bodies.Add(new RigidBody { Entity = e, Position = pos, Rotation = rot, Box = box });
            }
        }
    }
    /// <summary>Moves every entity by its PhysicsVelocity (no gravity, no collision response).</summary>
    [UpdateInGroup(typeof(SimulationSystemGroup))]
    [UpdateAfter(typeof(BuildPhysicsWorld))]
    public class StepPhysicsWorld : SystemBase
    {
        protected override void OnUpdate()
        {
            float dt = Time.DeltaTime;
            var store = World.store;
            foreach (var e in store.All())
            {
                var r = store.Get(e);
                if (r.Has(typeof(Prefab)) || r.Has(typeof(Disabled)) || !r.Has(typeof(PhysicsVelocity)) || !r.Has(typeof(Translation))) continue;
                var v = (PhysicsVelocity)r.components[typeof(PhysicsVelocity)];
                var t = (Translation)r.components[typeof(Translation)];
                t.Value += v.Linear * dt;
                r.components[typeof(Translation)] = t;
                if (r.Has(typeof(Rotation)) && math.lengthsq(v.Angular) > 0)
                {
                    var q = (Rotation)r.components[typeof(Rotation)];
                    float ang = math.length(v.Angular) * dt;
                    q.Value = math.normalize(math.mul(q.Value, quaternion.AxisAngle(v.Angular, ang)));
                    r.components[typeof(Rotation)] = q;
                }
            }
        }
    }
    /// <summary>
    /// Empty here: Unity's export writes the simulated results back to the entities, which
    /// StepPhysicsWorld already does directly.
    /// </summary>
    [UpdateInGroup(typeof(SimulationSystemGroup))]
    [UpdateAfter(typeof(StepPhysicsWorld))]
    public class ExportPhysicsWorld : SystemBase { protected override void OnUpdate() { } }
    [UpdateInGroup(typeof(SimulationSystemGroup))]
    [UpdateAfter(typeof(ExportPhysicsWorld))]
    public class EndFramePhysicsSystem : SystemBase { protected override void OnUpdate() { } }
}

namespace Unity.Physics.Authoring
{
    public enum BodyMotionType { Dynamic, Kinematic, Static }
}
namespace Unity.Physics.Extensions
{
    public static class PhysicsComponentExtensions
    {
        public static void ApplyLinearImpulse(this ref PhysicsVelocity v, PhysicsMass m, float3 impulse) => v.Linear += impulse * m.InverseMass;
    }
}
