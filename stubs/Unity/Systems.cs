// Stand-in for Unity.Entities: World with its bootstrap, system groups, systems and Entities.ForEach.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Unity.Collections;
using Unity.Jobs;

namespace Unity.Entities
{
    /// <summary>
    /// Every non-abstract system type of the Game assembly and of this one is created by reflection
    /// and placed in its UpdateInGroup group, or SimulationSystemGroup by default. Each group is
    /// sorted once, and the engine's frame hook updates the three root groups in turn. Systems
    /// share the world's entity store.
    /// </summary>
    public class World : IDisposable
    {
        static World defaultWorld;
        internal readonly EntityStore store;
        readonly Dictionary<Type, ComponentSystemBase> systems = new Dictionary<Type, ComponentSystemBase>();
        readonly List<ComponentSystemBase> systemList = new List<ComponentSystemBase>();
        public string Name { get; }
        public bool IsCreated { get; private set; } = true;
        public EntityManager EntityManager => new EntityManager(store);
        public TimeData Time { get; private set; }
        public IReadOnlyList<ComponentSystemBase> Systems => systemList;
        public static readonly List<World> All = new List<World>();

        public World(string name)
        {
            Name = name;
            store = new EntityStore(this);
            All.Add(this);
        }

        /// <summary>
        /// The default world, made at first use as Unity's bootstrap makes it: every system type of the
        /// loaded assemblies is created and placed in its group; the engine's frame loop updates it.
        /// </summary>
        public static World DefaultGameObjectInjectionWorld
        {
            get
            {
                if (defaultWorld == null || !defaultWorld.IsCreated) defaultWorld = Bootstrap();
                return defaultWorld;
            }
            set => defaultWorld = value;
        }

        static bool hooked;
        static World Bootstrap()
        {
            var w = new World("Default World");
            defaultWorld = w;
            if (!hooked)
            {
                hooked = true;
                UnityEngine.Engine.WorldUpdate += () => { if (defaultWorld != null && defaultWorld.IsCreated) defaultWorld.Update(); };
                UnityEngine.Engine.OnReset += () => { defaultWorld?.Dispose(); defaultWorld = null; };
            }
            try { Assembly.Load("Game"); } catch { }
            var types = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && (a.GetName().Name == "Game" || a == typeof(World).Assembly))
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .Where(t => typeof(ComponentSystemBase).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
                            && !t.IsDefined(typeof(DisableAutoCreationAttribute), false))
                .OrderBy(t => t.FullName, StringComparer.Ordinal).ToList();
            w.GetOrCreateSystem<InitializationSystemGroup>();
            w.GetOrCreateSystem<SimulationSystemGroup>();
            w.GetOrCreateSystem<PresentationSystemGroup>();
            foreach (var t in types) w.GetOrCreateSystem(t);
            foreach (var g in w.systemList.OfType<ComponentSystemGroup>().ToList()) g.SortSystems();
            return w;
        }

        public T GetOrCreateSystem<T>() where T : ComponentSystemBase => (T)GetOrCreateSystem(typeof(T));
        public ComponentSystemBase GetOrCreateSystem(Type type)
        {
            if (systems.TryGetValue(type, out var s)) return s;
            s = (ComponentSystemBase)Activator.CreateInstance(type, true);
            systems[type] = s;
            systemList.Add(s);
            s.world = this;
            // place it in its group before OnCreate so that a system created from another one's OnCreate still updates
            if (!(s is InitializationSystemGroup || s is SimulationSystemGroup || s is PresentationSystemGroup))
            {
                var groupType = type.GetCustomAttribute<UpdateInGroupAttribute>(true)?.GroupType ?? DefaultGroup(type);
                if (groupType != null)
                {
                    var group = (ComponentSystemGroup)GetOrCreateSystem(groupType);
                    group.AddSystemToUpdateList(s);
                }
            }
            s.CreateInternal();
            return s;
        }
        static Type DefaultGroup(Type t)
        {
            if (t == typeof(BeginInitializationEntityCommandBufferSystem) || t == typeof(EndInitializationEntityCommandBufferSystem)) return typeof(InitializationSystemGroup);
            if (t == typeof(BeginPresentationEntityCommandBufferSystem)) return typeof(PresentationSystemGroup);
            return typeof(SimulationSystemGroup);
        }

        /// <summary>One ECS frame: initialization, simulation (with the physics step), presentation.</summary>
        public void Update()
        {
            Time = new TimeData(Time.ElapsedTime + UnityEngine.Time.deltaTime, UnityEngine.Time.deltaTime);
            GetOrCreateSystem<InitializationSystemGroup>().Update();
            GetOrCreateSystem<SimulationSystemGroup>().Update();
            GetOrCreateSystem<PresentationSystemGroup>().Update();
        }

        public void Dispose()
        {
            if (!IsCreated) return;
            foreach (var s in systemList.ToList()) s.DestroyInternal();
            IsCreated = false;
            All.Remove(this);
            if (defaultWorld == this) defaultWorld = null;
        }
    }

    public abstract class ComponentSystemBase
    {
        internal World world;
        bool enabled = true, running;
        readonly List<EntityQuery> queries = new List<EntityQuery>();
        public World World => world;
        public EntityManager EntityManager => world.EntityManager;
        public TimeData Time => world.Time;
        public bool Enabled { get => enabled; set => enabled = value; }

        protected virtual void OnCreate() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnStartRunning() { }
        protected virtual void OnStopRunning() { }
        internal void CreateInternal() => OnCreate();
        internal void DestroyInternal() { if (running) { running = false; OnStopRunning(); } OnDestroy(); }

        /// <summary>
        /// Unity Entities skips OnUpdate when none of a system's queries match an entity, unless
        /// the system is marked to always update; here an enabled system updates every frame
        /// regardless of its queries.
        /// </summary>
        public void Update()
        {
            if (!enabled)
            {
                if (running) { running = false; OnStopRunning(); }
                return;
            }
            if (!running) { running = true; OnStartRunning(); }
            UpdateInternal();
        }
        internal abstract void UpdateInternal();

        protected internal EntityQuery GetEntityQuery(params ComponentType[] types) { var q = new EntityQuery(world.store, types); queries.Add(q); return q; }
        protected internal EntityQuery GetEntityQuery(EntityQueryDesc desc) { var q = new EntityQuery(world.store, desc); queries.Add(q); return q; }

        EntityQuery Single<T>() => new EntityQuery(world.store, new[] { new ComponentType(typeof(T)) });
        public bool HasSingleton<T>() where T : struct, IComponentData => Single<T>().CalculateEntityCount() == 1;
        public T GetSingleton<T>() where T : struct, IComponentData => Single<T>().GetSingleton<T>();
        public void SetSingleton<T>(T value) where T : struct, IComponentData => Single<T>().SetSingleton(value);
        public Entity GetSingletonEntity<T>() => Single<T>().GetSingletonEntity();

        /// <summary>
        /// The isReadOnly flag is ignored here; in Unity Entities a read-only lookup rejects writes
        /// when safety checks are on.
        /// </summary>
        public ComponentDataFromEntity<T> GetComponentDataFromEntity<T>(bool isReadOnly = false) where T : struct, IComponentData => new ComponentDataFromEntity<T> { store = world.store };
    }

    public abstract class SystemBase : ComponentSystemBase
    {
        public JobHandle Dependency { get; set; }
        protected internal ForEachLambdaJobDescription Entities => new ForEachLambdaJobDescription(this, false);
        protected abstract void OnUpdate();
        internal override void UpdateInternal() => OnUpdate();
        public bool HasComponent<T>(Entity e) => EntityManager.HasComponent<T>(e);
        public T GetComponent<T>(Entity e) where T : struct, IComponentData => EntityManager.GetComponentData<T>(e);
        public void SetComponent<T>(Entity e, T value) where T : struct, IComponentData => EntityManager.SetComponentData(e, value);
        public DynamicBuffer<T> GetBuffer<T>(Entity e) where T : struct, IBufferElementData => EntityManager.GetBuffer<T>(e);
    }

    public abstract class JobComponentSystem : ComponentSystemBase
    {
        protected internal ForEachLambdaJobDescription Entities => new ForEachLambdaJobDescription(this, false);
        protected abstract JobHandle OnUpdate(JobHandle inputDeps);
        /// <summary>
        /// Always gets a default input handle and drops the returned one, where Unity passes the
        /// prior dependencies and waits on the result.
        /// </summary>
        internal override void UpdateInternal() => OnUpdate(default);
    }

    public abstract class ComponentSystem : ComponentSystemBase
    {
        EntityCommandBuffer postUpdate;
        public EntityCommandBuffer PostUpdateCommands => postUpdate;
        protected internal ForEachLambdaJobDescription Entities => new ForEachLambdaJobDescription(this, true);
        protected abstract void OnUpdate();
        internal override void UpdateInternal()
        {
            postUpdate = new EntityCommandBuffer(Allocator.TempJob);
            OnUpdate();
            postUpdate.Playback(EntityManager);
        }
    }

    public abstract class ComponentSystemGroup : ComponentSystemBase
    {
        readonly List<ComponentSystemBase> updateList = new List<ComponentSystemBase>();
        bool sorted;
        public IReadOnlyList<ComponentSystemBase> Systems => updateList;
        public void AddSystemToUpdateList(ComponentSystemBase s) { if (!updateList.Contains(s)) { updateList.Add(s); sorted = false; } }

        /// <summary>Orders the group: OrderFirst systems, then by [UpdateBefore]/[UpdateAfter] (ties by name), then OrderLast ones.</summary>
        public void SortSystems()
        {
            sorted = true;
            int Rank(ComponentSystemBase s)
            {
                if (s is EntityCommandBufferSystem) return s.GetType().Name.StartsWith("Begin") ? -2 : 2;
                var a = s.GetType().GetCustomAttribute<UpdateInGroupAttribute>(true);
                return a == null ? 0 : a.OrderFirst ? -1 : a.OrderLast ? 1 : 0;
            }
            var items = updateList.OrderBy(Rank).ThenBy(s => s.GetType().FullName, StringComparer.Ordinal).ToList();
            var edges = new Dictionary<ComponentSystemBase, HashSet<ComponentSystemBase>>();
            foreach (var s in items) edges[s] = new HashSet<ComponentSystemBase>();
            foreach (var s in items)
            {
                foreach (var b in s.GetType().GetCustomAttributes<UpdateBeforeAttribute>(true))
                    foreach (var o in items.Where(o => o.GetType() == b.SystemType && Rank(o) == Rank(s))) edges[s].Add(o);
                foreach (var a in s.GetType().GetCustomAttributes<UpdateAfterAttribute>(true))
                    foreach (var o in items.Where(o => o.GetType() == a.SystemType && Rank(o) == Rank(s))) edges[o].Add(s);
            }
            var result = new List<ComponentSystemBase>();
            var indeg = items.ToDictionary(s => s, s => 0);
            foreach (var e in edges) foreach (var t in e.Value) indeg[t]++;
            var pending = new List<ComponentSystemBase>(items);
            while (pending.Count > 0)
            {
                // A cycle in UpdateBefore/UpdateAfter does not throw here as it does in Unity
                // Entities; the first pending system is taken and sorting goes on.
                var next = pending.FirstOrDefault(s => indeg[s] == 0) ?? pending[0];
                pending.Remove(next);
                result.Add(next);
                foreach (var t in edges[next]) indeg[t]--;
                indeg[next] = -1000;
            }
            updateList.Clear();
            updateList.AddRange(result);
        }

        internal override void UpdateInternal()
        {
            if (!sorted) SortSystems();
            foreach (var s in updateList.ToList()) s.Update();
        }
    }
    public class InitializationSystemGroup : ComponentSystemGroup { }
    public class SimulationSystemGroup : ComponentSystemGroup { }
    public class PresentationSystemGroup : ComponentSystemGroup { }
    /// <summary>
    /// Updated once per SimulationSystemGroup pass with the frame's delta time, not at a fixed rate
    /// as in Unity Entities.
    /// </summary>
    [UpdateInGroup(typeof(SimulationSystemGroup))]
    public class FixedStepSimulationSystemGroup : ComponentSystemGroup { }
    [UpdateInGroup(typeof(SimulationSystemGroup))]
    public class LateSimulationSystemGroup : ComponentSystemGroup { }

    public abstract class EntityCommandBufferSystem : ComponentSystemBase
    {
        readonly List<EntityCommandBuffer> pending = new List<EntityCommandBuffer>();
        public EntityCommandBuffer CreateCommandBuffer()
        {
            var b = new EntityCommandBuffer(Allocator.TempJob);
            pending.Add(b);
            return b;
        }
        /// <summary>
        /// Empty: Unity records the job so that playback waits for it, while here nothing is waited
        /// on.
        /// </summary>
        public void AddJobHandleForProducer(JobHandle producer) { }
        internal override void UpdateInternal()
        {
            var list = pending.ToList();
            pending.Clear();
            foreach (var b in list) b.Playback(EntityManager);
        }
    }
    public class BeginInitializationEntityCommandBufferSystem : EntityCommandBufferSystem { }
    public class EndInitializationEntityCommandBufferSystem : EntityCommandBufferSystem { }
    public class BeginSimulationEntityCommandBufferSystem : EntityCommandBufferSystem { }
    public class EndSimulationEntityCommandBufferSystem : EntityCommandBufferSystem { }
    [UpdateInGroup(typeof(PresentationSystemGroup))]
    public class BeginPresentationEntityCommandBufferSystem : EntityCommandBufferSystem { }
}
