// Stand-in for Unity's engine (UnityEngine): the frame loop, messages, coroutines, Invoke, Destroy and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The stand-in engine's runtime. The host (examples/Player or a test) builds a scene's start
    /// objects and calls <see cref="Frame"/> once a frame.
    /// </summary>
    public static class Engine
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;

        /// <summary>Builds a scene's start objects by name (set by the host); false when it has no such scene.</summary>
        public static Func<string, bool> SceneBuilder;
        /// <summary>Called each frame after Update and the coroutines: DOTween, then the ECS world.</summary>
        internal static event Action TweenUpdate;
        internal static event Action WorldUpdate;
        /// <summary>Called once when everything is reset (static caches of the stand-ins clear themselves).</summary>
        public static event Action OnReset;
        public static string CurrentSceneName { get; private set; } = "";
        public static bool QuitRequested { get; internal set; }

        class Timer { public object owner; public string name; public float due, repeat; public Action action; public bool cancelled; }

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => roots.Remove(go);
        internal static int RootIndex(GameObject go) => roots.IndexOf(go);
        public static IReadOnlyList<GameObject> Roots => roots.Where(r => !r.destroyed).ToList();

        /// <summary>Every live scene object, depth first in hierarchy order.</summary>
        public static IEnumerable<GameObject> AllObjects()
        {
            foreach (var r in roots.ToList())
                foreach (var t in Walk(r.transform)) yield return t.gameObject;
        }
        static IEnumerable<Transform> Walk(Transform t)
        {
            if (t.go.destroyed) yield break;
            yield return t;
            foreach (var c in t.children.ToList()) foreach (var d in Walk(c)) yield return d;
        }

        /// <summary>GameObject.Find: a name anywhere, or a path "A/B/C" whose first part is matched at any depth; active objects only.</summary>
        public static GameObject FindActive(string path)
        {
            path = path.TrimStart('/');
            string[] parts = path.Split('/');
            foreach (var go in AllObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[0]) continue;
                if (parts.Length == 1) return go;
                var t = go.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message method (Awake, Update, ...) if the behaviour has it; an IEnumerator result runs as a coroutine.</summary>
        internal static void Call(MonoBehaviour mb, string name)
        {
            var m = Find(mb.GetType(), name);
            if (m == null) return;
            object r;
            try { r = m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
            if (r is IEnumerator it) StartCoroutine(mb, it);
        }

        internal static void SendMessage(GameObject go, string method, object value)
        {
            foreach (var c in go.components.OfType<MonoBehaviour>().ToList())
            {
                var m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m == null) continue;
                // Behaviours without the method are skipped silently, and nothing is logged when
                // none has it, whereas Unity's SendMessage by default logs an error when it finds
                // no receiver.
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        /// <summary>Runs Awake/OnEnable or OnDisable on the behaviours whose activeInHierarchy changed.</summary>
        internal static void ActiveChanged(GameObject go, bool now)
        {
            foreach (var t in WalkAll(go.transform).ToList())
            {
                if (t != go.transform && !t.go.activeSelf) continue;
                foreach (var mb in t.go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (now) Wake(mb);
                    else if (mb.awoken && mb.enabled)
                    {
                        StopAllCoroutines(mb);
                        Call(mb, "OnDisable");
                    }
                }
            }
        }
        static IEnumerable<Transform> WalkAll(Transform t)
        {
            yield return t;
            foreach (var c in t.children) if (c.go.activeSelf) foreach (var d in WalkAll(c)) yield return d;
        }

        /// <summary>Wakes the behaviours of a freshly built hierarchy (Instantiate, scene objects).</summary>
        internal static void WakeHierarchy(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var t in WalkAll(go.transform).ToList())
                foreach (var mb in t.go.components.OfType<MonoBehaviour>().ToList())
                    if (!mb.awoken && t.go.activeInHierarchy) Wake(mb);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj.destroyPending) return;
            obj.destroyPending = true;
            destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var c in go.transform.children.ToList()) DestroyNow(c.gameObject);
                foreach (var c in go.components.ToList()) DestroyComponent(c);
                go.destroyed = true;
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                else roots.Remove(go);
            }
            else if (obj is Component comp)
            {
                // Destroying a Transform here destroys its whole GameObject, whereas Unity refuses
                // to destroy a Transform component and logs an error instead.
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                if (mb.awoken) Call(mb, "OnDestroy");
                StopAllCoroutines(mb);
                CancelInvoke(mb, null);
            }
            c.destroyed = true;
        }

        // ---- coroutines and timers ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            co.stack.Push(routine);
            if (routine != null) Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }
        internal static void StopCoroutine(Coroutine co) { if (co != null) co.done = true; }
        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in coroutines) if (c.owner == owner && c.routine == routine) c.done = true;
        }
        internal static void StopAllCoroutines(MonoBehaviour owner) { foreach (var c in coroutines) if (c.owner == owner) c.done = true; }

        static void Step(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                if (co.wait != null && !co.wait()) return;
                co.wait = null;
                var it = co.stack.Peek();
                bool more;
                try { more = it.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (!more) { co.stack.Pop(); continue; }
                object y = it.Current;
                switch (y)
                {
                    case null: co.wait = NextFrame(); return;
                    case WaitForSeconds w: { float due = Time.time + w.seconds; co.wait = () => Time.time >= due - 1e-5f; return; }
                    case WaitForSecondsRealtime w: { float due = Time.realtimeSinceStartup + w.seconds; co.wait = () => Time.realtimeSinceStartup >= due - 1e-5f; return; }
                    case CustomYieldInstruction c: co.wait = () => !c.keepWaiting; return;
                    case Coroutine other: co.wait = () => other.done; return;
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    case AsyncOperation op: co.wait = () => op.isDone; return;
                    default: co.wait = NextFrame(); return;
                }
            }
            co.done = true;
        }
        static Func<bool> NextFrame() { int f = Time.frameCount; return () => Time.frameCount > f; }

        internal static void Invoke(MonoBehaviour mb, string name, float time, float repeat)
        {
            timers.Add(new Timer { owner = mb, name = name, due = Time.time + time, repeat = repeat, action = () => { var m = Find(mb.GetType(), name); m?.Invoke(mb, null); } });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (var t in timers) if (t.owner == mb && (name == null || t.name == name)) t.cancelled = true;
        }
        internal static bool IsInvoking(MonoBehaviour mb, string name) => timers.Any(t => !t.cancelled && t.owner == mb && t.name == name);
        /// <summary>Runs an action after t seconds of game time.</summary>
        public static void Later(float t, Action action) => timers.Add(new Timer { due = Time.time + t, repeat = -1, action = action });

        // ---- scenes ----
        internal static void RequestScene(string name) => pendingScene = name;

        /// <summary>Destroys the current scene's objects (not DontDestroyOnLoad ones) and builds the named scene.</summary>
        public static void LoadSceneNow(string name)
        {
            pendingScene = null;
            string old = CurrentSceneName;
            foreach (var r in roots.ToList()) if (!r.dontDestroy) DestroyNow(r);
            coroutines.RemoveAll(c => c.done || c.owner == null || c.owner.destroyed);
            if (old != "") SceneManagement.SceneManager.RaiseUnloaded(old);
            CurrentSceneName = name;
            if (SceneBuilder == null || !SceneBuilder(name)) Debug.LogError("Scene '" + name + "' couldn't be loaded");
            SceneManagement.SceneManager.RaiseLoaded(name);
        }

        /// <summary>Runs one frame: the host's input, Start and Update, coroutines and Invoke, DOTween, the ECS world, LateUpdate, OnGUI, then deferred Destroy.</summary>
        public static void Frame(Action input = null)
        {
            Time.Advance();
            input?.Invoke();
            var behaviours = AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var mb in behaviours)
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
            foreach (var mb in behaviours)
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "Update");
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner == null || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var t in timers.ToList())
            {
                if (t.cancelled || Time.time < t.due - 1e-5f) continue;
                if (t.owner is MonoBehaviour mb && (mb.destroyed || !mb.gameObject.activeInHierarchy)) { t.cancelled = true; continue; }
                if (t.repeat > 0) t.due += t.repeat; else t.cancelled = true;
                try { t.action(); }
                catch (Exception e) { Debug.LogException(e is TargetInvocationException ? e.InnerException : e); }
            }
            timers.RemoveAll(t => t.cancelled);
            TweenUpdate?.Invoke();
            WorldUpdate?.Invoke();
            foreach (var mb in behaviours)
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "LateUpdate");
            GUI.BeginPass();
            foreach (var mb in behaviours)
                if (mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "OnGUI");
            GUI.EndPass();
            foreach (var o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            Input.EndFrame();
            if (pendingScene != null) LoadSceneNow(pendingScene);
        }

        /// <summary>Runs frames for the given game time.</summary>
        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds / Time.fixedFrameTime);
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        /// <summary>Clears every object, timer and static cache (between tests).</summary>
        public static void Reset()
        {
            foreach (var r in roots.ToList()) DestroyNow(r);
            roots.Clear(); destroyQueue.Clear(); coroutines.Clear(); timers.Clear();
            pendingScene = null; CurrentSceneName = ""; QuitRequested = false;
            OnReset?.Invoke();
            Time.Reset();
            AudioSource.Played.Clear();
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> wait;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress here is only 0 or 1, whereas Unity reports intermediate values while an
        /// operation runs.
        /// </summary>
        public float progress => isDone ? 1 : 0;
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }

    public static class Time
    {
        /// <summary>The fixed frame time of the stand-in (1/60 s unless the host sets another).</summary>
        public static float fixedFrameTime = 1f / 60f;
        public static float timeScale = 1;
        /// <summary>
        /// Each frame advances by the same fixed step scaled by timeScale, so deltaTime never
        /// varies here as it does in Unity, where it measures the previous frame; at 1/60 s and
        /// timeScale 0.5 it is always 1/120 s.
        /// </summary>
        public static float deltaTime => fixedFrameTime * timeScale;
        public static float unscaledDeltaTime => fixedFrameTime;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Real time here is only the sum of fixed unscaled steps, not the wall clock Unity reads,
        /// so it moves only when Frame runs.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }
        internal static void Advance() { frameCount++; time += deltaTime; unscaledTime += unscaledDeltaTime; }
        internal static void Reset() { time = 0; unscaledTime = 0; frameCount = 0; timeScale = 1; }
    }
}
