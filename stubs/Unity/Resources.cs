// Stand-in for Unity's engine (UnityEngine): Resources, the .prefab view format, SceneManager and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Loads from dataPath/Resources: .json/.txt/.bytes as TextAsset, .prefab as a GameObject asset,
    /// .png as a blank Sprite. Assets are cached: a path loads once, but a data file that changed on
    /// disk since is read again (as the editor's asset refresh does).
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Files under the data folder's Resources directory become assets by their extension and
        /// are kept per full path until the engine resets. PrefabLoader turns a .prefab file's JSON
        /// into a GameObject tree whose component fields are set by reflection. UnitySerializer
        /// gives Json.NET the field rules used for JsonUtility and for loose values, and
        /// SceneManager hands scene loads to the engine.
        /// </summary>
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, DateTime> written = new Dictionary<string, DateTime>();
        static readonly string[] textExt = { ".json", ".txt", ".bytes" };
        static Resources() { Engine.OnReset += () => cache.Clear(); }

        static string Root => Path.Combine(Application.dataPath, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            string basePath = Path.Combine(Root, path);
            foreach (var ext in new[] { ".prefab", ".png", ".jpg", ".mat", ".wav", ".mp3", ".ogg", ".json", ".txt", ".bytes" })
            {
                string file = basePath + ext;
                if (!File.Exists(file)) continue;
                var asset = LoadFile(file);
                if (asset != null && type.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path);
            // Only a folder is searched, so a path naming a single file gives an empty array,
            // whereas Unity's LoadAll returns that one asset.
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                .Where(f => !f.EndsWith(".meta"))
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(LoadFile).Where(a => a != null && type.IsInstanceOfType(a)).ToArray();
        }


        static Object LoadFile(string file)
        {
            file = Path.GetFullPath(file);
            if (cache.TryGetValue(file, out var a) && !(a is TextAsset && written[file] != File.GetLastWriteTimeUtc(file))) return a;
            string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(file);
            Object asset = null;
            if (textExt.Contains(ext))
            {
                written[file] = File.GetLastWriteTimeUtc(file);
                asset = new TextAsset(name, File.ReadAllBytes(file));
            }
            else if (ext == ".png" || ext == ".jpg") asset = new Sprite { name = name };
            else if (ext == ".mat") asset = new Material { name = name };
            else if (ext == ".wav" || ext == ".mp3" || ext == ".ogg") asset = new AudioClip { name = name };
            else if (ext == ".prefab")
            {
                cache[file] = null;
                asset = PrefabLoader.Load(File.ReadAllText(file));
            }
            cache[file] = asset;
            return asset;
        }
    }

    /// <summary>
    /// Builds a GameObject asset from the JSON view format of ../shared/DESIGN.md (one object per
    /// node: name, active, pos, rot, scale, size, components, children).
    /// </summary>
    public static class PrefabLoader
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            try { Assembly.Load("Game"); } catch { }
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(SafeTypes)
                .Where(x => typeof(Component).IsAssignableFrom(x) && (x.FullName == name || x.Name == name))
                .OrderBy(x => x.Assembly.GetName().Name == "Game" ? 0 : 1).FirstOrDefault();
            if (t == null) throw new InvalidDataException("Unknown component type in view: " + name);
            return types[name] = t;
        }
        static IEnumerable<Type> SafeTypes(Assembly a)
        {
            try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); }
        }

        public static GameObject Load(string json)
        {
            var root = JObject.Parse(json);
            var nodes = new List<(GameObject, JObject)>();
            var go = Build(root, null, nodes);
            foreach (var (node, data) in nodes) BindComponents(go, node, data);
            return go;
        }

        static GameObject Build(JObject data, Transform parent, List<(GameObject, JObject)> nodes)
        {
            bool rect = data["size"] != null || parent is RectTransform || (data["rect"]?.Value<bool>() ?? false);
            var go = new GameObject((string)data["name"] ?? "GameObject", true, rect);
            go.activeSelfFlag = data["active"]?.Value<bool>() ?? true;
            if (data["tag"] != null) go.tag = (string)data["tag"];
            var t = go.transform;
            if (data["pos"] is JArray p) t.localPosition = new Vector3(F(p, 0), F(p, 1), F(p, 2));
            if (data["rot"] is JArray r) t.localRotation = Quaternion.Euler(F(r, 0), F(r, 1), F(r, 2));
            if (data["scale"] is JArray s) t.localScale = new Vector3(F(s, 0), F(s, 1), s.Count > 2 ? F(s, 2) : 1);
            if (data["size"] is JArray sz && t is RectTransform rt) rt.sizeDelta = new Vector2(F(sz, 0), F(sz, 1));
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            nodes.Add((go, data));
            if (data["components"] is JArray comps)
                foreach (JObject c in comps)
                {
                    var type = FindType((string)c["type"]);
                    if (type == typeof(RectTransform)) continue;
                    var comp = (Component)Activator.CreateInstance(type, true);
                    comp.gameObject = go;
                    go.components.Add(comp);
                }
            if (data["children"] is JArray children)
                foreach (JObject ch in children) Build(ch, t, nodes);
            return go;
        }
        static float F(JArray a, int i) => i < a.Count ? a[i].Value<float>() : 0;

        static void BindComponents(GameObject root, GameObject go, JObject data)
        {
            if (!(data["components"] is JArray comps)) return;
            var list = go.components.Where(c => !(c is Transform)).ToList();
            int i = 0;
            foreach (JObject c in comps)
            {
                if ((string)c["type"] == "RectTransform") continue;
                var comp = list[i++];
                foreach (var prop in c.Properties())
                {
                    if (prop.Name == "type") continue;
                    SetMember(root, comp, prop.Name, prop.Value);
                }
            }
        }

        static void SetMember(GameObject root, object target, string name, JToken value)
        {
            var type = target.GetType();
            var f = Cloner.Fields(type).FirstOrDefault(x => x.Name == name);
            if (f != null) { f.SetValue(target, Convert(root, f.FieldType, value, f.GetValue(target))); return; }
            var p = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (p != null && p.CanWrite) { p.SetValue(target, Convert(root, p.PropertyType, value, p.CanRead ? p.GetValue(target) : null)); return; }
            if (p != null && p.CanRead && p.GetValue(target) is UnityEventBase ev) { Convert(root, p.PropertyType, value, ev); return; }
            throw new InvalidDataException($"{type.Name} has no field {name}");
        }

        static object Convert(GameObject root, Type type, JToken value, object current)
        {
            if (value.Type == JTokenType.Null) return null;
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                var ev = (UnityEventBase)(current ?? Activator.CreateInstance(type));
                foreach (JObject l in (JArray)value) ev.AddPersistent(ResolveTarget(root, l), (string)l["method"], Arg(root, l["arg"]));
                return ev;
            }
            if (type == typeof(EventSystems.EventTrigger.Entry) || (type.IsGenericType && type.GetGenericArguments()[0] == typeof(EventSystems.EventTrigger.Entry)))
            {
                var list = new List<EventSystems.EventTrigger.Entry>();
                foreach (JObject e in (JArray)value)
                {
                    var entry = new EventSystems.EventTrigger.Entry { eventID = Enum.Parse<EventSystems.EventTriggerType>((string)e["event"]) };
                    entry.callback.AddPersistent(ResolveTarget(root, e), (string)e["method"], Arg(root, e["arg"]));
                    list.Add(entry);
                }
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (value is JObject o && o["ref"] != null)
                {
                    var node = FindNode(root, (string)o["ref"]);
                    if (type == typeof(GameObject)) return node;
                    return node.GetComponent(type == typeof(Object) ? typeof(Transform) : type);
                }
                var asset = Resources.Load((string)value, type == typeof(Object) ? typeof(Object) : type);
                if (asset == null) Debug.LogWarning("View asset not found: " + value);
                return asset;
            }
            if (type.IsArray && value is JArray arr && !IsVectorLike(type))
            {
                var et = type.GetElementType();
                var a = Array.CreateInstance(et, arr.Count);
                for (int i = 0; i < arr.Count; i++) a.SetValue(Convert(root, et, arr[i], null), i);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && value is JArray la)
            {
                var et = type.GetGenericArguments()[0];
                var l = (IList)Activator.CreateInstance(type);
                foreach (var item in la) l.Add(Convert(root, et, item, null));
                return l;
            }
            if (type == typeof(Vector2)) { var a = (JArray)value; return new Vector2(F(a, 0), F(a, 1)); }
            if (type == typeof(Vector3)) { var a = (JArray)value; return new Vector3(F(a, 0), F(a, 1), F(a, 2)); }
            if (type == typeof(Vector4)) { var a = (JArray)value; return new Vector4(F(a, 0), F(a, 1), F(a, 2), F(a, 3)); }
            if (type == typeof(Color)) { var a = (JArray)value; return new Color(F(a, 0), F(a, 1), F(a, 2), a.Count > 3 ? F(a, 3) : 1); }
            if (type == typeof(Quaternion)) { var a = (JArray)value; return Quaternion.Euler(F(a, 0), F(a, 1), F(a, 2)); }
            if (type == typeof(Unity.Mathematics.float3)) { var a = (JArray)value; return new Unity.Mathematics.float3(F(a, 0), F(a, 1), F(a, 2)); }
            if (type == typeof(Unity.Mathematics.float2)) { var a = (JArray)value; return new Unity.Mathematics.float2(F(a, 0), F(a, 1)); }
            if (type.IsEnum && value.Type == JTokenType.String) return Enum.Parse(type, (string)value);
            if (current != null && value is JObject jo && !type.IsValueType)
            {
                foreach (var prop in jo.Properties()) SetMember(root, current, prop.Name, prop.Value);
                return current;
            }
            return value.ToObject(type, JsonSerializer.Create(UnitySerializer.Settings));
        }
        static bool IsVectorLike(Type t) => t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color) || t == typeof(Unity.Mathematics.float3);

        /// <summary>A listener's fixed argument: a value, or {"ref":"A/B"} for a node's Transform.</summary>
        static object Arg(GameObject root, JToken arg) =>
            arg is JObject o && o["ref"] != null ? FindNode(root, (string)o["ref"]).transform : arg?.ToObject<object>();

        static Object ResolveTarget(GameObject root, JObject l)
        {
            var node = l["target"] != null ? FindNode(root, (string)l["target"]) : root;
            string comp = (string)l["component"];
            if (comp == null || comp == "GameObject") return node;
            return node.GetComponent(FindType(comp));
        }

        /// <summary>A node of the view: "" is the root, "A/B" a path below it (the root's own name may lead).</summary>
        static GameObject FindNode(GameObject root, string path)
        {
            if (string.IsNullOrEmpty(path) || path == root.name) return root;
            if (path.StartsWith(root.name + "/")) path = path.Substring(root.name.Length + 1);
            var t = root.transform.Find(path);
            if (t == null) throw new InvalidDataException("View reference not found: " + path);
            return t.gameObject;
        }
    }

    /// <summary>Unity's serialization rules: public fields and [SerializeField] private fields; no properties.</summary>
    public class UnitySerializer : Newtonsoft.Json.Serialization.DefaultContractResolver
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ContractResolver = new UnitySerializer() };
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            if (objectType.Namespace == "UnityEngine" && objectType.IsValueType)
                return objectType.GetFields(BindingFlags.Instance | BindingFlags.Public).Cast<MemberInfo>().ToList();
            var list = new List<MemberInfo>();
            for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType))
                        list.Add(f);
            return list;
        }
        static bool Serializable(Type t)
        {
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return false;
            if (t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            return true;
        }
        protected override Newtonsoft.Json.Serialization.JsonObjectContract CreateObjectContract(Type objectType)
        {
            var c = base.CreateObjectContract(objectType);
            if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                c.OnDeserializedCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
            return c;
        }
        protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var p = base.CreateProperty(member, memberSerialization);
            p.Readable = true; p.Writable = true;
            return p;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, UnitySerializer.Settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            return JsonConvert.DeserializeObject(json, type, UnitySerializer.Settings);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public bool IsValid() => name != null;
    }
    public enum LoadSceneMode { Single, Additive }
    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        /// <summary>
        /// sceneLoaded always reports LoadSceneMode.Single, even for a load that was asked for as
        /// Additive.
        /// </summary>
        internal static void RaiseLoaded(string name) => sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        internal static void RaiseUnloaded(string name) => sceneUnloaded?.Invoke(new Scene { name = name });
        /// <summary>Loads at the end of the current frame, as Unity does.</summary>
        public static void LoadScene(string name) => Engine.RequestScene(name);
        /// <summary>
        /// The mode is ignored and Additive makes the same request as Single, whereas Unity keeps
        /// the open scenes for an additive load.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode) => Engine.RequestScene(name);
    }
}
