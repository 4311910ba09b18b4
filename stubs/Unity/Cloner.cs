// Stand-in for Unity's engine (UnityEngine): Instantiate's deep copy with remapped references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, (Vector3, Quaternion)? pose)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) return original.ShallowCopy();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Value is Component c && !(c is Transform)) RemapFields(c, map);
            Engine.AddRoot(clone);
            var t = clone.transform;
            if (parent != null)
            {
                if (pose.HasValue || worldSpace)
                {
                    Vector3 p = pose?.Item1 ?? srcGo.transform.position; Quaternion r = pose?.Item2 ?? srcGo.transform.rotation;
                    t.localPosition = p; t.localRotation = r;
                    t.SetParent(parent, true);
                }
                else t.SetParent(parent, false);
            }
            else if (pose.HasValue) { t.localPosition = pose.Value.Item1; t.localRotation = pose.Value.Item2; }
            Engine.WakeHierarchy(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, true, src.transform is RectTransform);
            go.isAsset = false;
            go.activeSelfFlag = src.activeSelfFlag;
            go.tag = src.tag; go.layer = src.layer;
            map[src] = go;
            var st = src.transform; var t = go.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (st is RectTransform sr && t is RectTransform tr)
            {
                tr.sizeDelta = sr.sizeDelta; tr.pivot = sr.pivot; tr.anchorMin = sr.anchorMin; tr.anchorMax = sr.anchorMax;
            }
            map[st] = t;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)c.ShallowCopy();
                copy.gameObject = go;
                if (copy is MonoBehaviour mb) { mb.awoken = false; mb.started = false; }
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in st.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.parentT = t;
                t.children.Add(cc.transform);
            }
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        internal static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return fieldCache[type] = list.ToArray();
        }

        static void RemapFields(object target, Dictionary<object, object> map)
        {
            foreach (var f in Fields(target.GetType()))
            {
                if (f.IsInitOnly && f.DeclaringType.Assembly == typeof(Cloner).Assembly && !typeof(UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                var v = f.GetValue(target);
                var nv = Remap(v, map, 0);
                if (!ReferenceEquals(v, nv)) f.SetValue(target, nv);
            }
        }

        static object Remap(object v, Dictionary<object, object> map, int depth)
        {
            // Anything nested deeper than level 6 comes back unremapped, so a reference that deep
            // still points into the original hierarchy; Unity's own serialization limit is ten
            // levels.
            if (v == null || depth > 6) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : v;
            if (v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v is Delegate) return v;
            if (v is UnityEventBase ev) return ev.CloneRemapped(x => x != null && map.TryGetValue(x, out var mm) ? (Object)mm : x);
            if (v is Array arr)
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map, depth + 1), i);
                return copy;
            }
            var type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) list.Add(Remap(item, map, depth + 1));
                return list;
            }
            if (type.IsClass && type.IsSerializable && type.Assembly != typeof(object).Assembly)
            {
                // Through the map, an instance shared by several fields stays shared in the copy;
                // Unity serializes such classes inline (without SerializeReference), so a Unity
                // clone gets a separate copy for each field.
                if (map.TryGetValue(v, out var done)) return done;
                var copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
                map[v] = copy;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, Remap(f.GetValue(copy), map, depth + 1));
                return copy;
            }
            // Value types other than primitives and enums come back unchanged, so object
            // references inside a struct field keep pointing at the original hierarchy, whereas
            // Unity remaps references inside serializable structs too.
            return v;
        }
    }
}
