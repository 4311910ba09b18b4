// Stand-in for Unity.Entities GameObject conversion: prefab hierarchies become prefab entities; ConvertToEntity converts scene objects.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;

namespace Unity.Entities
{
    public interface IConvertGameObjectToEntity { void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem); }
    public interface IDeclareReferencedPrefabs { void DeclareReferencedPrefabs(List<GameObject> referencedPrefabs); }

    public class GameObjectConversionSettings
    {
        public World DestinationWorld;
        public BlobAssetStore BlobAssetStore;
        public static GameObjectConversionSettings FromWorld(World world, BlobAssetStore store) =>
            new GameObjectConversionSettings { DestinationWorld = world, BlobAssetStore = store ?? new BlobAssetStore() };
    }

    /// <summary>One conversion pass: maps each converted GameObject to its entity.</summary>
    public class GameObjectConversionSystem
    {
        internal readonly Dictionary<GameObject, Entity> map = new Dictionary<GameObject, Entity>();
        internal readonly GameObjectConversionSettings settings;
        public EntityManager DstEntityManager => settings.DestinationWorld.EntityManager;
        internal GameObjectConversionSystem(GameObjectConversionSettings s) { settings = s; }

        public Entity GetPrimaryEntity(GameObject go)
        {
            if (go == null) return Entity.Null;
            if (map.TryGetValue(go, out var e)) return e;
            if (settings.BlobAssetStore.converted.TryGetValue(go, out e)) return e;
            return Entity.Null;
        }
        public Entity GetPrimaryEntity(Component c) => c == null ? Entity.Null : GetPrimaryEntity(c.gameObject);
    }

    public static class GameObjectConversionUtility
    {
        /// <summary>Converts a prefab GameObject (and its children) to a prefab entity with a LinkedEntityGroup.</summary>
        public static Entity ConvertGameObjectHierarchy(GameObject root, GameObjectConversionSettings settings) => ConvertPrefab(root, settings);

        internal static Entity ConvertPrefab(GameObject root, GameObjectConversionSettings settings)
        {
            // A prefab already converted with this BlobAssetStore gives back its earlier entity;
            // Unity's ConvertGameObjectHierarchy converts anew on each call, since its
            // BlobAssetStore caches blob assets only.
            if (settings.BlobAssetStore.converted.TryGetValue(root, out var done)) return done;
            return Convert(root, settings, true);
        }

        /// <summary>Converts a hierarchy: Translation/Rotation/NonUniformScale/LocalToWorld from the Transforms, Parent for children, then every IConvertGameObjectToEntity.</summary>
        internal static Entity Convert(GameObject root, GameObjectConversionSettings settings, bool asPrefab)
        {
            var cs = new GameObjectConversionSystem(settings);
            var em = cs.DstEntityManager;
            var refs = new List<GameObject>();
            foreach (var d in root.GetComponentsInChildren<IDeclareReferencedPrefabs>(true)) d.DeclareReferencedPrefabs(refs);

            var nodes = new List<Transform>();
            void Walk(Transform t) { nodes.Add(t); foreach (Transform c in t) Walk(c); }
            Walk(root.transform);
            foreach (var t in nodes)
            {
                var e = em.CreateEntity();
                em.SetName(e, t.name);
                cs.map[t.gameObject] = e;
                var lp = t == root.transform ? (asPrefab ? Vector3.zero + t.localPosition : t.position) : t.localPosition;
                var lr = t == root.transform && !asPrefab ? t.rotation : t.localRotation;
                em.AddComponentData(e, new Translation { Value = lp });
                em.AddComponentData(e, new Rotation { Value = lr });
                if (t.localScale != Vector3.one) em.AddComponentData(e, new NonUniformScale { Value = t.localScale });
                em.AddComponentData(e, new LocalToWorld { Value = float4x4.TRS(t.position, t.rotation, t.lossyScale) });
                if (t != root.transform)
                {
                    em.AddComponentData(e, new Parent { Value = cs.map[t.parent.gameObject] });
                    em.AddComponentData(e, new LocalToParent { Value = float4x4.TRS(t.localPosition, t.localRotation, t.localScale) });
                }
                if (asPrefab) em.AddComponent<Prefab>(e);
                if (!t.gameObject.activeSelf) em.AddComponent<Disabled>(e);
                var box = t.GetComponent<BoxCollider>();
                if (box != null) em.AddComponentData(e, new Physics.PhysicsCollider { Value = Physics.BoxColliderData.Create(box.center, Vector3.Scale(box.size, t.lossyScale)) });
            }
            var rootEntity = cs.map[root];
            if (asPrefab) settings.BlobAssetStore.converted[root] = rootEntity;
            foreach (var r in refs.Where(r => r != null && !cs.map.ContainsKey(r))) ConvertPrefab(r, settings);
            var group = em.AddBuffer<LinkedEntityGroup>(rootEntity);
            foreach (var t in nodes) group.Add(cs.map[t.gameObject]);
            foreach (var t in nodes)
                foreach (var c in t.GetComponents<IConvertGameObjectToEntity>())
                    c.Convert(cs.map[t.gameObject], em, cs);
            return rootEntity;
        }
    }

    public enum ConversionMode { ConvertAndDestroy, ConvertAndInjectGameObject }

    /// <summary>On Awake, converts its GameObject hierarchy into the default world (a scene object, not a prefab).</summary>
    public class ConvertToEntity : MonoBehaviour
    {
        public ConversionMode ConversionMode;
        void Awake()
        {
            var world = World.DefaultGameObjectInjectionWorld;
            // A child that has its own ConvertToEntity is converted again here, whereas Unity
            // converts it only as part of its parent's hierarchy.
            GameObjectConversionUtility.Convert(gameObject, GameObjectConversionSettings.FromWorld(world, new BlobAssetStore()), false);
            // ConvertAndInjectGameObject only keeps the GameObject here, while Unity also adds its
            // components to the entity.
            if (ConversionMode == ConversionMode.ConvertAndDestroy) Destroy(gameObject);
        }
    }
}

namespace Unity.Entities.Hybrid.Internal
{
    public static class GeneratedAuthoringComponentImplementation
    {
        public static void AddReferencedPrefab(List<GameObject> referencedPrefabs, GameObject gameObject)
        {
            if (gameObject != null && !referencedPrefabs.Contains(gameObject)) referencedPrefabs.Add(gameObject);
        }
    }
}
