// Stand-in for Unity.Transforms: transform components, LocalToWorld from the parent chain, CopyTransformToGameObject.
using System.Linq;
using Unity.Entities;
using Unity.Mathematics;

namespace Unity.Transforms
{
    public struct Translation : IComponentData { public float3 Value; }
    public struct Rotation : IComponentData { public quaternion Value; }
    public struct NonUniformScale : IComponentData { public float3 Value; }
    public struct Scale : IComponentData { public float Value; }
    public struct LocalToWorld : IComponentData
    {
        public float4x4 Value;
        public float3 Position => Value.c3.xyz;
        public float3 Right => math.normalize(Value.c0.xyz);
        public float3 Up => math.normalize(Value.c1.xyz);
        public float3 Forward => math.normalize(Value.c2.xyz);
        public quaternion Rotation => new quaternion(new float3x3(Right, Up, Forward));
    }
    public struct LocalToParent : IComponentData { public float4x4 Value; }
    public struct Parent : IComponentData { public Entity Value; }
    [InternalBufferCapacity(8)] public struct Child : IBufferElementData { public Entity Value; }
    /// <summary>The GameObject (a Transform added with AddComponentObject) follows the entity each frame.</summary>
    public struct CopyTransformToGameObject : IComponentData { }

    [UpdateInGroup(typeof(SimulationSystemGroup), OrderLast = true)]
    public class TransformSystemGroup : ComponentSystemGroup { }

    /// <summary>LocalToWorld for roots from Translation/Rotation/scale, then for children through Parent.</summary>
    [UpdateInGroup(typeof(TransformSystemGroup))]
    public class TransformSystem : SystemBase
    {
        protected override void OnUpdate()
        {
            var em = EntityManager;
            var store = World.store;
            foreach (var e in store.All())
            {
                var r = store.Get(e);
                if (r.Has(typeof(Prefab))) continue;
                if (!r.Has(typeof(LocalToWorld)) && !r.Has(typeof(Translation))) continue;
                // An entity that has Translation but no LocalToWorld is given one here; Unity's
                // transform systems only write entities that already carry LocalToWorld.
                r.components[typeof(LocalToWorld)] = new LocalToWorld { Value = WorldMatrix(em, e, 0) };
            }
        }
        static float4x4 Local(EntityManager em, Entity e)
        {
            float3 t = em.HasComponent<Translation>(e) ? em.GetComponentData<Translation>(e).Value : float3.zero;
            quaternion q = em.HasComponent<Rotation>(e) ? em.GetComponentData<Rotation>(e).Value : quaternion.identity;
            float3 s = em.HasComponent<NonUniformScale>(e) ? em.GetComponentData<NonUniformScale>(e).Value
                : em.HasComponent<Scale>(e) ? new float3(em.GetComponentData<Scale>(e).Value) : new float3(1);
            return float4x4.TRS(t, q, s);
        }
        static float4x4 WorldMatrix(EntityManager em, Entity e, int depth)
        {
            var local = Local(em, e);
            // Parent chains are followed at most 32 levels up, and anything above that is dropped
            // from the matrix; Unity's transform system has no such depth limit.
            if (depth < 32 && em.HasComponent<Parent>(e))
            {
                var p = em.GetComponentData<Parent>(e).Value;
                if (em.Exists(p))
                {
                    if (em.HasComponent<LocalToParent>(e)) em.SetComponentData(e, new LocalToParent { Value = local });
                    return math.mul(WorldMatrix(em, p, depth + 1), local);
                }
            }
            return local;
        }
    }

    [UpdateInGroup(typeof(TransformSystemGroup))]
    [UpdateAfter(typeof(TransformSystem))]
    public class CopyTransformToGameObjectSystem : SystemBase
    {
        protected override void OnUpdate()
        {
            var store = World.store;
            foreach (var e in store.All())
            {
                var r = store.Get(e);
                if (!r.Has(typeof(CopyTransformToGameObject)) || !r.Has(typeof(LocalToWorld))) continue;
                var t = r.components.Values.OfType<UnityEngine.Transform>().FirstOrDefault();
                if (t == null) continue;
                var ltw = (LocalToWorld)r.components[typeof(LocalToWorld)];
                t.position = ltw.Position;
                t.rotation = ltw.Rotation;
            }
        }
    }
}
