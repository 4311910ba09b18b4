// Stand-in for Unity.Entities: Entities.ForEach (every lambda shape the game uses) and EntityCommandBuffer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Unity.Collections;
using Unity.Jobs;
using Unity.Entities.UniversalDelegates;

namespace Unity.Entities.UniversalDelegates
{
    // E = Entity, I = int (entityInQueryIndex), then the component parameters: R = ref, N = in.
    public delegate void F_ER<T0>(Entity e0, ref T0 c0);
    public delegate void F_IERN<T0, T1>(int i0, Entity e1, ref T0 c0, in T1 c1);
    public delegate void F_IERNN<T0, T1, T2>(int i0, Entity e1, ref T0 c0, in T1 c1, in T2 c2);
    public delegate void F_IERRN<T0, T1, T2>(int i0, Entity e1, ref T0 c0, ref T1 c1, in T2 c2);
    public delegate void F_RNN<T0, T1, T2>(ref T0 c0, in T1 c1, in T2 c2);
    public delegate void F_IERRRRRN<T0, T1, T2, T3, T4, T5>(int i0, Entity e1, ref T0 c0, ref T1 c1, ref T2 c2, ref T3 c3, ref T4 c4, in T5 c5);
    public delegate void F_IERRRRN<T0, T1, T2, T3, T4>(int i0, Entity e1, ref T0 c0, ref T1 c1, ref T2 c2, ref T3 c3, in T4 c4);
    public delegate void F_IEN<T0>(int i0, Entity e1, in T0 c0);
    public delegate void F_IENNNN<T0, T1, T2, T3>(int i0, Entity e1, in T0 c0, in T1 c1, in T2 c2, in T3 c3);
    public delegate void F_EIRR<T0, T1>(Entity e0, int i1, ref T0 c0, ref T1 c1);
    public delegate void F_IERR<T0, T1>(int i0, Entity e1, ref T0 c0, ref T1 c1);
    public delegate void F_IER<T0>(int i0, Entity e1, ref T0 c0);
    public delegate void F_ERN<T0, T1>(Entity e0, ref T0 c0, in T1 c1);
    public delegate void F_R<T0>(ref T0 c0);
    public delegate void F_RN<T0, T1>(ref T0 c0, in T1 c1);
    public delegate void F_RR<T0, T1>(ref T0 c0, ref T1 c1);
    public delegate void F_IERRR<T0, T1, T2>(int i0, Entity e1, ref T0 c0, ref T1 c1, ref T2 c2);
    public delegate void F_IERRRR<T0, T1, T2, T3>(int i0, Entity e1, ref T0 c0, ref T1 c1, ref T2 c2, ref T3 c3);
    public delegate void F_EN<T0>(Entity e0, in T0 c0);
    public delegate void F_ENN<T0, T1>(Entity e0, in T0 c0, in T1 c1);
    public delegate void F_IENN<T0, T1>(int i0, Entity e1, in T0 c0, in T1 c1);
    public delegate void F_IENNN<T0, T1, T2>(int i0, Entity e1, in T0 c0, in T1 c1, in T2 c2);
    public delegate void F_ERR<T0, T1>(Entity e0, ref T0 c0, ref T1 c1);
    public delegate void F_ERRN<T0, T1, T2>(Entity e0, ref T0 c0, ref T1 c1, in T2 c2);
    public delegate void F_IERNNN<T0, T1, T2, T3>(int i0, Entity e1, ref T0 c0, in T1 c1, in T2 c2, in T3 c3);
    public delegate void F_N<T0>(in T0 c0);
    public delegate void F_NN<T0, T1>(in T0 c0, in T1 c1);
    public delegate void F_IEERN<T0, T1>(int i0, Entity e1, Entity e2, ref T0 c0, in T1 c1);
}

namespace Unity.Entities
{
    /// <summary>
    /// Entities.ForEach: the query comes from the lambda's component parameters plus
    /// WithAll/WithAny/WithNone; Run, Schedule and ScheduleParallel all run at once, and ref
    /// parameters are written back.
    /// </summary>
    public sealed class ForEachLambdaJobDescription
    {
        readonly ComponentSystemBase system;
        readonly bool immediate;
        readonly List<Type> all = new List<Type>(), any = new List<Type>(), none = new List<Type>();
        Delegate body;
        internal ForEachLambdaJobDescription(ComponentSystemBase system, bool immediate) { this.system = system; this.immediate = immediate; }

        public ForEachLambdaJobDescription WithAll<T0>() { all.Add(typeof(T0)); return this; }
        public ForEachLambdaJobDescription WithAll<T0, T1>() { all.Add(typeof(T0)); all.Add(typeof(T1)); return this; }
        public ForEachLambdaJobDescription WithAll<T0, T1, T2>() { all.Add(typeof(T0)); all.Add(typeof(T1)); all.Add(typeof(T2)); return this; }
        public ForEachLambdaJobDescription WithAny<T0>() { any.Add(typeof(T0)); return this; }
        public ForEachLambdaJobDescription WithAny<T0, T1>() { any.Add(typeof(T0)); any.Add(typeof(T1)); return this; }
        public ForEachLambdaJobDescription WithAny<T0, T1, T2>() { any.Add(typeof(T0)); any.Add(typeof(T1)); any.Add(typeof(T2)); return this; }
        public ForEachLambdaJobDescription WithNone<T0>() { none.Add(typeof(T0)); return this; }
        public ForEachLambdaJobDescription WithNone<T0, T1>() { none.Add(typeof(T0)); none.Add(typeof(T1)); return this; }
        public ForEachLambdaJobDescription WithNone<T0, T1, T2>() { none.Add(typeof(T0)); none.Add(typeof(T1)); none.Add(typeof(T2)); return this; }
        /// <summary>
        /// The With… options here, Burst settings and the job name included, have no effect.
        /// WithDisposeOnCompletion disposes nothing, whereas Unity disposes the captured container
        /// once the job completes.
        /// </summary>
        public ForEachLambdaJobDescription WithStructuralChanges() => this;
        public ForEachLambdaJobDescription WithoutBurst() => this;
        public ForEachLambdaJobDescription WithBurst() => this;
        public ForEachLambdaJobDescription WithBurst(Burst.FloatMode m, Burst.FloatPrecision p, bool sync) => this;
        public ForEachLambdaJobDescription WithName(string name) => this;
        public ForEachLambdaJobDescription WithDisposeOnCompletion<T>(T captured) => this;

        public ForEachLambdaJobDescription ForEach<T0>(F_ER<T0> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1>(F_IERN<T0, T1> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1, T2>(F_IERNN<T0, T1, T2> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1, T2>(F_IERRN<T0, T1, T2> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1, T2>(F_RNN<T0, T1, T2> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1, T2, T3, T4, T5>(F_IERRRRRN<T0, T1, T2, T3, T4, T5> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1, T2, T3, T4>(F_IERRRRN<T0, T1, T2, T3, T4> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0>(F_IEN<T0> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1, T2, T3>(F_IENNNN<T0, T1, T2, T3> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1>(F_EIRR<T0, T1> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1>(F_IERR<T0, T1> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0>(F_IER<T0> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1>(F_ERN<T0, T1> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0>(F_R<T0> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1>(F_RN<T0, T1> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1>(F_RR<T0, T1> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1, T2>(F_IERRR<T0, T1, T2> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1, T2, T3>(F_IERRRR<T0, T1, T2, T3> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0>(F_EN<T0> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1>(F_ENN<T0, T1> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1>(F_IENN<T0, T1> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1, T2>(F_IENNN<T0, T1, T2> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1>(F_ERR<T0, T1> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1, T2>(F_ERRN<T0, T1, T2> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1, T2, T3>(F_IERNNN<T0, T1, T2, T3> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0>(F_N<T0> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1>(F_NN<T0, T1> f) => Set(f);
        public ForEachLambdaJobDescription ForEach<T0, T1>(F_IEERN<T0, T1> f) => Set(f);

        ForEachLambdaJobDescription Set(Delegate f)
        {
            body = f;
            if (immediate) Execute();
            return this;
        }

        public void Run() => Execute();
        /// <summary>
        /// Schedule and ScheduleParallel run the lambda at once on the calling thread and return a
        /// default JobHandle, so any dependency handle passed in is ignored. In Unity they queue a
        /// job that runs later, possibly on worker threads.
        /// </summary>
        public JobHandle Schedule() { Execute(); return default; }
        public JobHandle Schedule(JobHandle deps) { Execute(); return default; }
        public JobHandle ScheduleParallel() { Execute(); return default; }
        public JobHandle ScheduleParallel(JobHandle deps) { Execute(); return default; }

        EntityQuery BuildQuery()
        {
            var types = new List<ComponentType>();
            if (body != null)
                foreach (var p in body.Method.GetParameters())
                {
                    var t = p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType;
                    if (t == typeof(Entity) || t == typeof(int)) continue;
                    if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(DynamicBuffer<>)) t = t.GetGenericArguments()[0];
                    types.Add(t);
                }
            types.AddRange(all.Select(t => new ComponentType(t)));
            types.AddRange(none.Select(t => new ComponentType(t, ComponentType.AccessMode.Exclude)));
            var q = new EntityQuery(system.World.store, types);
            q.any.AddRange(any);
            return q;
        }

        void Execute()
        {
            var store = system.World.store;
            var ps = body.Method.GetParameters();
            var entities = BuildQuery().Entities();
            int index = 0;
            foreach (var e in entities)
            {
                if (!store.Exists(e)) continue;
                var rec = store.Get(e);
                var args = new object[ps.Length];
                bool ok = true;
                for (int i = 0; i < ps.Length; i++)
                {
                    var t = ps[i].ParameterType.IsByRef ? ps[i].ParameterType.GetElementType() : ps[i].ParameterType;
                    if (t == typeof(Entity)) args[i] = e;
                    else if (t == typeof(int)) args[i] = index;
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(DynamicBuffer<>))
                        args[i] = Activator.CreateInstance(t, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { rec.components[t.GetGenericArguments()[0]] }, null);
                    else if (rec.components.TryGetValue(t, out var v)) args[i] = v ?? Activator.CreateInstance(t);
                    else ok = false;
                }
                if (!ok) continue;
                try { body.DynamicInvoke(args); }
                catch (TargetInvocationException ex) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
                if (store.Exists(e))
                    for (int i = 0; i < ps.Length; i++)
                    {
                        if (!ps[i].ParameterType.IsByRef || ps[i].IsIn) continue;
                        var t = ps[i].ParameterType.GetElementType();
                        if (t == typeof(Entity) || t == typeof(int) || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(DynamicBuffer<>))) continue;
                        if (rec.Has(t)) rec.components[t] = args[i];
                    }
                index++;
            }
        }
    }

    /// <summary>Records structural changes and plays them back later; entities it creates are placeholders until then.</summary>
    public struct EntityCommandBuffer : IDisposable
    {
        sealed class Recorder
        {
            public readonly List<Action<EntityManager, Dictionary<Entity, Entity>>> commands = new List<Action<EntityManager, Dictionary<Entity, Entity>>>();
            // entity references to entities the buffer creates later in the same playback are fixed up at its end
            public readonly List<(Entity entity, Type type)> written = new List<(Entity, Type)>();
            public int nextPlaceholder = -1;
        }
        Recorder rec;
        /// <summary>
        /// The allocator argument is ignored; commands are kept in a managed list instead of native
        /// memory.
        /// </summary>
        public EntityCommandBuffer(Allocator allocator) { rec = new Recorder(); }
        public bool IsCreated => rec != null;
        void Add(Action<EntityManager, Dictionary<Entity, Entity>> a) => rec.commands.Add(a);
        static Entity R(Dictionary<Entity, Entity> map, Entity e) => e.Index < 0 && map.TryGetValue(e, out var r) ? r : e;
        static T RV<T>(Dictionary<Entity, Entity> map, T v) => (T)EntityManager.RemapEntities(v, map);

        public Entity CreateEntity()
        {
            var ph = new Entity { Index = rec.nextPlaceholder--, Version = 0 };
            Add((m, map) => map[ph] = m.CreateEntity());
            return ph;
        }
        public Entity Instantiate(Entity prefab)
        {
            var ph = new Entity { Index = rec.nextPlaceholder--, Version = 0 };
            Add((m, map) => map[ph] = m.Instantiate(R(map, prefab)));
            return ph;
        }
        public void DestroyEntity(Entity e) => Add((m, map) => m.DestroyEntity(R(map, e)));
        public void AddComponent<T>(Entity e) where T : struct => Add((m, map) => m.AddComponent<T>(R(map, e)));
        public void AddComponent(Entity e, ComponentType t) => Add((m, map) => m.AddComponent(R(map, e), t));
        public void AddComponent<T>(Entity e, T value) where T : struct, IComponentData { var r = rec; Add((m, map) => { var x = R(map, e); m.AddComponentData(x, RV(map, value)); r.written.Add((x, typeof(T))); }); }
        public void SetComponent<T>(Entity e, T value) where T : struct, IComponentData { var r = rec; Add((m, map) => { var x = R(map, e); m.SetComponentData(x, RV(map, value)); r.written.Add((x, typeof(T))); }); }
        public void RemoveComponent<T>(Entity e) => Add((m, map) => m.RemoveComponent<T>(R(map, e)));
        public void RemoveComponent(Entity e, ComponentType t) => Add((m, map) => m.RemoveComponent(R(map, e), t));
        public void SetSharedComponent<T>(Entity e, T value) where T : struct, ISharedComponentData => Add((m, map) => m.SetSharedComponentData(R(map, e), value));
        /// <summary>The buffer is filled now and replaces the entity's buffer at playback.</summary>
        public DynamicBuffer<T> AddBuffer<T>(Entity e) where T : struct, IBufferElementData => SetBuffer<T>(e);
        public DynamicBuffer<T> SetBuffer<T>(Entity e) where T : struct, IBufferElementData
        {
            var list = new List<T>();
            var r = rec;
            Add((m, map) => { var ent = R(map, e); var b = m.AddBuffer<T>(ent); foreach (var x in list) b.Add(RV(map, x)); r.written.Add((ent, typeof(T))); });
            return new DynamicBuffer<T>(list);
        }
        /// <summary>
        /// When the entity has no buffer of type T at playback, this stub adds one before
        /// appending, while Unity's playback throws for an entity lacking that buffer.
        /// </summary>
        public void AppendToBuffer<T>(Entity e, T element) where T : struct, IBufferElementData =>
            Add((m, map) => { var ent = R(map, e); if (!m.HasComponent<T>(ent)) m.AddBuffer<T>(ent); m.GetBuffer<T>(ent).Add(RV(map, element)); });

        /// <summary>
        /// Commands run in recording order and the list is then cleared, so a second Playback on
        /// the same buffer does nothing, whereas Unity's default single-playback policy throws on a
        /// second call.
        /// </summary>
        public void Playback(EntityManager manager)
        {
            var map = new Dictionary<Entity, Entity>();
            var list = rec.commands.ToList();
            rec.commands.Clear();
            foreach (var c in list)
            {
                // An ArgumentException from a command is logged and playback goes on with the next
                // command; in Unity a failing command throws out of Playback instead.
                try { c(manager, map); }
                catch (ArgumentException ex) { UnityEngine.Debug.LogError("EntityCommandBuffer: " + ex.Message); }
            }
            foreach (var (entity, type) in rec.written)
                if (manager.Exists(entity) && manager.HasComponent(entity, type))
                {
                    var comps = manager.store.Get(entity).components;
                    comps[type] = EntityManager.RemapEntities(comps[type], map);
                }
            rec.written.Clear();
        }
        /// <summary>
        /// Dispose releases nothing and IsCreated stays true afterwards, unlike Unity, where
        /// Dispose frees the buffer and IsCreated then reports false.
        /// </summary>
        public void Dispose() { }
        public ParallelWriter AsParallelWriter() => new ParallelWriter { buffer = this };

        /// <summary>
        /// Every sortKey is ignored: commands land in the shared list in call order, while Unity
        /// orders commands recorded through parallel writers by sort key before playback.
        /// </summary>
        public struct ParallelWriter
        {
            internal EntityCommandBuffer buffer;
            public Entity CreateEntity(int sortKey) => buffer.CreateEntity();
            public Entity Instantiate(int sortKey, Entity prefab) => buffer.Instantiate(prefab);
            public void DestroyEntity(int sortKey, Entity e) => buffer.DestroyEntity(e);
            public void AddComponent<T>(int sortKey, Entity e) where T : struct => buffer.AddComponent<T>(e);
            public void AddComponent(int sortKey, Entity e, ComponentType t) => buffer.AddComponent(e, t);
            public void AddComponent<T>(int sortKey, Entity e, T value) where T : struct, IComponentData => buffer.AddComponent(e, value);
            public void SetComponent<T>(int sortKey, Entity e, T value) where T : struct, IComponentData => buffer.SetComponent(e, value);
            public void RemoveComponent<T>(int sortKey, Entity e) => buffer.RemoveComponent<T>(e);
            public void RemoveComponent(int sortKey, Entity e, ComponentType t) => buffer.RemoveComponent(e, t);
            public void SetSharedComponent<T>(int sortKey, Entity e, T value) where T : struct, ISharedComponentData => buffer.SetSharedComponent(e, value);
            public DynamicBuffer<T> AddBuffer<T>(int sortKey, Entity e) where T : struct, IBufferElementData => buffer.AddBuffer<T>(e);
            public DynamicBuffer<T> SetBuffer<T>(int sortKey, Entity e) where T : struct, IBufferElementData => buffer.SetBuffer<T>(e);
            public void AppendToBuffer<T>(int sortKey, Entity e, T element) where T : struct, IBufferElementData => buffer.AppendToBuffer(e, element);
        }
    }
}
