// Stand-in for Unity.Entities: entities, components, queries, systems, command buffers and blob assets, all on the main thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Unity.Collections;
using Unity.Jobs;

namespace Unity.Entities
{
    public interface IComponentData { }
    public interface IBufferElementData { }
    public interface ISharedComponentData { }

    /// <summary>Marks a prefab entity: queries leave it out and Instantiate drops it.</summary>
    public struct Prefab : IComponentData { }
    public struct Disabled : IComponentData { }

    [Serializable]
    public struct Entity : IEquatable<Entity>, IComparable<Entity>
    {
        public int Index;
        public int Version;
        public static Entity Null => default;
        public static bool operator ==(Entity a, Entity b) => a.Index == b.Index && a.Version == b.Version;
        public static bool operator !=(Entity a, Entity b) => !(a == b);
        public bool Equals(Entity o) => this == o;
        public override bool Equals(object o) => o is Entity e && this == e;
        public override int GetHashCode() => Index * 397 ^ Version;
        public int CompareTo(Entity o) => Index.CompareTo(o.Index);
        public override string ToString() => Index == 0 && Version == 0 ? "Entity.Null" : $"Entity({Index}:{Version})";
    }

    [InternalBufferCapacity(8)]
    public struct LinkedEntityGroup : IBufferElementData
    {
        public Entity Value;
        public static implicit operator LinkedEntityGroup(Entity e) => new LinkedEntityGroup { Value = e };
    }

    public enum EntityQueryOptions { Default = 0, IncludePrefab = 1, IncludeDisabled = 2 }

    public struct ComponentType
    {
        public enum AccessMode { ReadWrite, ReadOnly, Exclude }
        public Type Type;
        public AccessMode AccessModeType;
        public ComponentType(Type type, AccessMode mode = AccessMode.ReadWrite) { Type = type; AccessModeType = mode; }
        public static ComponentType ReadOnly<T>() => new ComponentType(typeof(T), AccessMode.ReadOnly);
        public static ComponentType ReadOnly(Type t) => new ComponentType(t, AccessMode.ReadOnly);
        public static ComponentType ReadWrite<T>() => new ComponentType(typeof(T));
        public static ComponentType Exclude<T>() => new ComponentType(typeof(T), AccessMode.Exclude);
        public static implicit operator ComponentType(Type t) => new ComponentType(t);
        public override string ToString() => Type.Name;
    }

    public class EntityQueryDesc
    {
        public ComponentType[] All = new ComponentType[0], Any = new ComponentType[0], None = new ComponentType[0];
        public EntityQueryOptions Options;
    }

    /// <summary>A buffer of elements on an entity; copies share the storage.</summary>
    public struct DynamicBuffer<T> : IEnumerable<T> where T : struct
    {
        internal List<T> list;
        internal DynamicBuffer(List<T> list) { this.list = list; }
        public int Length => list.Count;
        public int Capacity { get => list.Capacity; set => list.Capacity = value; }
        public bool IsCreated => list != null;
        public T this[int index] { get => list[index]; set => list[index] = value; }
        public int Add(T item) { list.Add(item); return list.Count - 1; }
        public void AddRange(NativeArray<T> items) => list.AddRange(items);
        public void Insert(int index, T item) => list.Insert(index, item);
        public void RemoveAt(int index) => list.RemoveAt(index);
        public void Clear() => list.Clear();
        public NativeArray<T> ToNativeArray(Allocator a) => new NativeArray<T>(list.ToArray(), a);
        public void CopyFrom(DynamicBuffer<T> other) { list.Clear(); list.AddRange(other.list); }
        public IEnumerator<T> GetEnumerator() => list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    // ---------------------------------------------------------------- storage
    internal sealed class EntityRecord
    {
        public int version;
        public string name = "";
        public readonly Dictionary<Type, object> components = new Dictionary<Type, object>();
        public bool Has(Type t) => components.ContainsKey(t);
    }

    internal sealed class EntityStore
    {
        public readonly World world;
        public readonly Dictionary<int, EntityRecord> records = new Dictionary<int, EntityRecord>();
        readonly Dictionary<int, int> versions = new Dictionary<int, int>();
        int nextIndex = 1;
        public EntityStore(World w) { world = w; }

        public Entity Create()
        {
            // Every new entity takes a fresh index with version 1 and indices are never reused,
            // whereas Unity recycles destroyed indices and raises their version; a stale Entity
            // still fails Exists here because its index is gone from records.
            int idx = nextIndex++;
            int ver = 1;
            records[idx] = new EntityRecord { version = ver };
            versions[idx] = ver;
            return new Entity { Index = idx, Version = ver };
        }
        public EntityRecord Get(Entity e)
        {
            if (e.Index > 0 && records.TryGetValue(e.Index, out var r) && r.version == e.Version) return r;
            throw new ArgumentException($"{e} does not exist");
        }
        public bool Exists(Entity e) => e.Index > 0 && records.TryGetValue(e.Index, out var r) && r.version == e.Version;
        public void Destroy(Entity e) { if (Exists(e)) records.Remove(e.Index); }
        public IEnumerable<Entity> All() => records.OrderBy(p => p.Key).Select(p => new Entity { Index = p.Key, Version = p.Value.version }).ToList();
    }

    internal static class Boxes
    {
        public static bool IsBufferType(Type t) => typeof(IBufferElementData).IsAssignableFrom(t);
        public static object NewBufferList(Type t) => Activator.CreateInstance(typeof(List<>).MakeGenericType(t));
        public static object CopyValue(object v)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t, v);
            return v;
        }
    }

    // ---------------------------------------------------------------- EntityManager
    public struct EntityManager
    {
        internal EntityStore store;
        internal EntityManager(EntityStore s) { store = s; }
        public World World => store.world;
        public bool IsCreated => store != null;

        public Entity CreateEntity(params ComponentType[] types)
        {
            var e = store.Create();
            foreach (var t in types) AddComponent(e, t);
            return e;
        }
        public Entity CreateEntity(EntityArchetype archetype) => CreateEntity(archetype.types);
        public bool Exists(Entity e) => store.Exists(e);
        public void SetName(Entity e, string name) => store.Get(e).name = name;
        public string GetName(Entity e) => store.Get(e).name;

        /// <summary>Destroys the entity and, when it has a LinkedEntityGroup, every entity of the group.</summary>
        public void DestroyEntity(Entity e)
        {
            if (!store.Exists(e)) return;
            var r = store.Get(e);
            var group = r.components.TryGetValue(typeof(LinkedEntityGroup), out var g) ? ((List<LinkedEntityGroup>)g).Select(x => x.Value).ToList() : null;
            store.Destroy(e);
            if (group != null) foreach (var x in group) if (x != e) DestroyEntity(x);
        }
        public void DestroyEntity(NativeArray<Entity> entities) { foreach (var e in entities.ToArray()) DestroyEntity(e); }
        public void DestroyEntity(EntityQuery query) => DestroyEntity(query.ToEntityArray(Allocator.Temp));

        public Entity Instantiate(Entity src) => Instantiate(src, new Dictionary<Entity, Entity>());
        internal Entity Instantiate(Entity src, Dictionary<Entity, Entity> remap)
        {
            var rec = store.Get(src);
            var group = rec.components.TryGetValue(typeof(LinkedEntityGroup), out var g) ? ((List<LinkedEntityGroup>)g).Select(x => x.Value).ToList() : new List<Entity> { src };
            if (!group.Contains(src)) group.Insert(0, src);
            foreach (var member in group)
            {
                if (!store.Exists(member)) continue;
                var copy = store.Create();
                var cr = store.Get(copy);
                cr.name = store.Get(member).name;
                foreach (var kv in store.Get(member).components)
                {
                    if (kv.Key == typeof(Prefab)) continue;
                    cr.components[kv.Key] = Boxes.CopyValue(kv.Value);
                }
                remap[member] = copy;
            }
            foreach (var copy in remap.Values.ToList())
            {
                var cr = store.Get(copy);
                foreach (var k in cr.components.Keys.ToList()) cr.components[k] = RemapEntities(cr.components[k], remap);
            }
            return remap[src];
        }

        internal static object RemapEntities(object value, IDictionary<Entity, Entity> remap)
        {
            if (value == null) return null;
            var t = value.GetType();
            if (value is Entity e) return remap.TryGetValue(e, out var m) ? m : e;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)value;
                for (int i = 0; i < list.Count; i++) list[i] = RemapEntities(list[i], remap);
                return value;
            }
            if (!t.IsValueType || t.IsPrimitive || t.IsEnum) return value;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (f.FieldType == typeof(Entity))
                {
                    var fe = (Entity)f.GetValue(value);
                    if (remap.TryGetValue(fe, out var m)) f.SetValue(value, m);
                }
            return value;
        }

        public bool AddComponent<T>(Entity e) => AddComponent(e, typeof(T));
        public bool AddComponent(Entity e, ComponentType t)
        {
            var r = store.Get(e);
            if (r.Has(t.Type)) return false;
            r.components[t.Type] = Boxes.IsBufferType(t.Type) ? Boxes.NewBufferList(t.Type) : (t.Type.IsValueType ? Activator.CreateInstance(t.Type) : null);
            return true;
        }
        public void AddComponent(NativeArray<Entity> entities, ComponentType t) { foreach (var e in entities) AddComponent(e, t); }
        public bool AddComponentData<T>(Entity e, T value) where T : struct, IComponentData
        {
            var r = store.Get(e);
            bool added = !r.Has(typeof(T));
            r.components[typeof(T)] = value;
            return added;
        }
        public void SetComponentData<T>(Entity e, T value) where T : struct, IComponentData
        {
            var r = store.Get(e);
            if (!r.Has(typeof(T))) throw new ArgumentException($"{e} has no {typeof(T).Name}");
            r.components[typeof(T)] = value;
        }
        public T GetComponentData<T>(Entity e) where T : struct, IComponentData
        {
            var r = store.Get(e);
            if (!r.components.TryGetValue(typeof(T), out var v)) throw new ArgumentException($"{e} has no {typeof(T).Name}");
            return v == null ? default : (T)v;
        }
        public bool HasComponent<T>(Entity e) => store.Exists(e) && store.Get(e).Has(typeof(T));
        public bool HasComponent(Entity e, ComponentType t) => store.Exists(e) && store.Get(e).Has(t.Type);
        public bool RemoveComponent<T>(Entity e) => RemoveComponent(e, typeof(T));
        public bool RemoveComponent(Entity e, ComponentType t) => store.Exists(e) && store.Get(e).components.Remove(t.Type);
        public void RemoveComponent<T>(NativeArray<Entity> entities) { foreach (var e in entities) RemoveComponent<T>(e); }

        public DynamicBuffer<T> AddBuffer<T>(Entity e) where T : struct, IBufferElementData
        {
            var list = new List<T>();
            store.Get(e).components[typeof(T)] = list;
            return new DynamicBuffer<T>(list);
        }
        public DynamicBuffer<T> GetBuffer<T>(Entity e) where T : struct, IBufferElementData
        {
            var r = store.Get(e);
            if (!r.components.TryGetValue(typeof(T), out var v)) throw new ArgumentException($"{e} has no buffer {typeof(T).Name}");
            return new DynamicBuffer<T>((List<T>)v);
        }

        public void SetSharedComponentData<T>(Entity e, T value) where T : struct, ISharedComponentData => store.Get(e).components[typeof(T)] = value;
        public T GetSharedComponentData<T>(Entity e) where T : struct, ISharedComponentData => (T)store.Get(e).components[typeof(T)];

        public void AddComponentObject(Entity e, object componentData) => store.Get(e).components[componentData.GetType()] = componentData;

        public NativeArray<Entity> GetAllEntities(Allocator a = Allocator.Temp) => new NativeArray<Entity>(store.All().ToArray(), a);
        public Type[] GetComponentTypes(Entity e) => store.Get(e).components.Keys.ToArray();
        public EntityQuery CreateEntityQuery(params ComponentType[] types) => new EntityQuery(store, types);
        public EntityQuery CreateEntityQuery(EntityQueryDesc desc) => new EntityQuery(store, desc);
        internal object GetBoxed(Entity e, Type t) => store.Get(e).components[t];
    }

    public struct EntityArchetype { internal ComponentType[] types; }

    // ---------------------------------------------------------------- queries
    public class EntityQuery
    {
        internal readonly EntityStore store;
        internal readonly List<Type> all = new List<Type>(), any = new List<Type>(), none = new List<Type>();
        internal EntityQueryOptions options;

        internal EntityQuery(EntityStore store, IEnumerable<ComponentType> types)
        {
            this.store = store;
            foreach (var t in types) (t.AccessModeType == ComponentType.AccessMode.Exclude ? none : all).Add(t.Type);
        }
        internal EntityQuery(EntityStore store, EntityQueryDesc d)
        {
            this.store = store;
            all.AddRange(d.All.Select(t => t.Type)); any.AddRange(d.Any.Select(t => t.Type)); none.AddRange(d.None.Select(t => t.Type));
            options = d.Options;
        }

        internal bool Matches(EntityRecord r)
        {
            if ((options & EntityQueryOptions.IncludePrefab) == 0 && r.Has(typeof(Prefab))) return false;
            if ((options & EntityQueryOptions.IncludeDisabled) == 0 && r.Has(typeof(Disabled))) return false;
            foreach (var t in all) if (!r.Has(t)) return false;
            foreach (var t in none) if (r.Has(t)) return false;
            if (any.Count > 0 && !any.Any(r.Has)) return false;
            return true;
        }
        internal List<Entity> Entities() => store.All().Where(e => Matches(store.Get(e))).ToList();

        public NativeArray<Entity> ToEntityArray(Allocator a) => new NativeArray<Entity>(Entities().ToArray(), a);
        public NativeArray<T> ToComponentDataArray<T>(Allocator a) where T : struct, IComponentData =>
            new NativeArray<T>(Entities().Select(e => store.Get(e).components.TryGetValue(typeof(T), out var v) && v != null ? (T)v : default).ToArray(), a);
        public int CalculateEntityCount() => Entities().Count;
        public bool IsEmpty => CalculateEntityCount() == 0;
        public Entity GetSingletonEntity()
        {
            var list = Entities();
            if (list.Count != 1) throw new InvalidOperationException($"GetSingleton() requires exactly one entity to match the query, but there are {list.Count}.");
            return list[0];
        }
        public T GetSingleton<T>() where T : struct, IComponentData => new EntityManager(store).GetComponentData<T>(GetSingletonEntity());
        public void SetSingleton<T>(T value) where T : struct, IComponentData => new EntityManager(store).SetComponentData(GetSingletonEntity(), value);
        /// <summary>
        /// Dispose does nothing in this stub, so the query keeps working afterwards, whereas Unity
        /// releases the query.
        /// </summary>
        public void Dispose() { }
    }

    public struct ComponentDataFromEntity<T> where T : struct, IComponentData
    {
        internal EntityStore store;
        public T this[Entity e]
        {
            get => new EntityManager(store).GetComponentData<T>(e);
            set => new EntityManager(store).SetComponentData(e, value);
        }
        public bool HasComponent(Entity e) => store.Exists(e) && store.Get(e).Has(typeof(T));
        public bool Exists(Entity e) => HasComponent(e);
    }

    public struct ComponentTypeHandle<T> { internal bool readOnly; }
    public struct EntityTypeHandle { }
    /// <summary>One chunk holds every entity of the query (there is no chunk layout here).</summary>
    public struct ArchetypeChunk
    {
        internal EntityStore store;
        internal List<Entity> entities;
        public int Count => entities.Count;
        public NativeArray<T> GetNativeArray<T>(ComponentTypeHandle<T> handle) where T : struct, IComponentData
        {
            var s = store;
            // The array holds copies of the component values, so writing to it changes no entity,
            // whereas in Unity GetNativeArray gives direct access to the chunk's storage.
            return new NativeArray<T>(entities.Select(e => (T)s.Get(e).components[typeof(T)]).ToArray(), Allocator.Temp);
        }
        public NativeArray<Entity> GetNativeArray(EntityTypeHandle handle) => new NativeArray<Entity>(entities.ToArray(), Allocator.Temp);
        public bool Has<T>(ComponentTypeHandle<T> handle) => entities.Count > 0 && store.Get(entities[0]).Has(typeof(T));
    }
    public interface IJobChunk { void Execute(ArchetypeChunk chunk, int chunkIndex, int firstEntityIndex); }
    public static class JobChunkExtensions
    {
        /// <summary>
        /// Both schedule methods run the job at once on the calling thread, ignore deps and return
        /// a default handle, whereas Unity queues the job for worker threads to run after its
        /// dependencies.
        /// </summary>
        public static JobHandle Schedule<T>(this T job, EntityQuery query, JobHandle deps = default) where T : struct, IJobChunk { Run(job, query); return default; }
        public static JobHandle ScheduleParallel<T>(this T job, EntityQuery query, JobHandle deps = default) where T : struct, IJobChunk { Run(job, query); return default; }
        public static void Run<T>(this T job, EntityQuery query) where T : struct, IJobChunk
        {
            var list = query.Entities();
            // All matching entities arrive as one chunk with chunk index and first entity index
            // both 0, unlike Unity, which calls Execute once per chunk.
            job.Execute(new ArchetypeChunk { store = query.store, entities = list }, 0, 0);
        }
    }

    public interface IBaseJobForEach { }
    public interface IJobForEachWithEntity<T0> : IBaseJobForEach where T0 : struct, IComponentData { void Execute(Entity entity, int index, ref T0 c0); }
    public static class JobForEachExtensions
    {
        /// <summary>
        /// Both schedule methods run the job immediately through Run and ignore deps, unlike Unity,
        /// which queues the job to run later.
        /// </summary>
        public static JobHandle ScheduleSingle<T>(this T job, ComponentSystemBase system, JobHandle deps = default) where T : struct, IBaseJobForEach { Run(job, system); return default; }
        public static JobHandle Schedule<T>(this T job, ComponentSystemBase system, JobHandle deps = default) where T : struct, IBaseJobForEach { Run(job, system); return default; }
        public static void Run<T>(this T job, ComponentSystemBase system) where T : struct, IBaseJobForEach
        {
            var m = typeof(T).GetMethod("Execute");
            var ps = m.GetParameters();
            var comps = ps.Where(p => p.ParameterType.IsByRef).Select(p => p.ParameterType.GetElementType()).ToList();
            var excl = typeof(T).GetCustomAttributes<ExcludeComponentAttribute>().SelectMany(a => a.types);
            var query = new EntityQuery(system.World.store, comps.Select(c => new ComponentType(c)).Concat(excl.Select(c => new ComponentType(c, ComponentType.AccessMode.Exclude))));
            object boxed = job;
            int index = 0;
            foreach (var e in query.Entities())
            {
                var rec = system.World.store.Get(e);
                var args = ps.Select(p => p.ParameterType == typeof(Entity) ? e : p.ParameterType == typeof(int) ? (object)index : rec.components[p.ParameterType.GetElementType()]).ToArray();
                m.Invoke(boxed, args);
                for (int i = 0; i < ps.Length; i++)
                    if (ps[i].ParameterType.IsByRef && system.World.store.Exists(e) && rec.Has(ps[i].ParameterType.GetElementType())) rec.components[ps[i].ParameterType.GetElementType()] = args[i];
                index++;
            }
        }
    }

    // ---------------------------------------------------------------- attributes
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class UpdateInGroupAttribute : Attribute
    {
        public Type GroupType; public bool OrderFirst, OrderLast;
        public UpdateInGroupAttribute(Type groupType) { GroupType = groupType; }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class UpdateBeforeAttribute : Attribute { public Type SystemType; public UpdateBeforeAttribute(Type t) { SystemType = t; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class UpdateAfterAttribute : Attribute { public Type SystemType; public UpdateAfterAttribute(Type t) { SystemType = t; } }
    [AttributeUsage(AttributeTargets.Class)] public class DisableAutoCreationAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Struct | AttributeTargets.Class)] public class GenerateAuthoringComponentAttribute : Attribute { }
    /// <summary>
    /// The capacity argument is discarded and buffers here are plain lists whatever it names,
    /// unlike Unity, which stores that many elements inside the chunk.
    /// </summary>
    [AttributeUsage(AttributeTargets.Struct)] public class InternalBufferCapacityAttribute : Attribute { public InternalBufferCapacityAttribute(int capacity) { } }
    [AttributeUsage(AttributeTargets.Struct | AttributeTargets.Class, AllowMultiple = true)]
    public class ExcludeComponentAttribute : Attribute { public Type[] types; public ExcludeComponentAttribute(params Type[] types) { this.types = types; } }
    [AttributeUsage(AttributeTargets.Class)] public class RequiresEntityConversionAttribute : Attribute { }

    public struct TimeData
    {
        public double ElapsedTime;
        public float DeltaTime;
        public TimeData(double elapsed, float delta) { ElapsedTime = elapsed; DeltaTime = delta; }
    }
}
