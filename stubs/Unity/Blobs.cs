// Stand-in for Unity.Entities blob assets: managed storage behind BlobAssetReference, BlobArray and BlobBuilder.
using System;
using Unity.Collections;

namespace Unity.Entities
{
    public struct BlobArray<T> where T : struct
    {
        internal T[] items;
        public int Length => items?.Length ?? 0;
        public ref T this[int index] => ref items[index];
        public T[] ToArray() => (T[])items.Clone();
    }


    public struct BlobPtr<T> where T : struct
    {
        internal BlobBox<T> box;
        public ref T Value => ref box.value;
    }

    internal sealed class BlobBox<T> { public T value; }

    public struct BlobAssetReference<T> where T : struct
    {
        internal BlobBox<T> box;
        public bool IsCreated => box != null;
        public ref T Value
        {
            get
            {
                if (box == null) throw new InvalidOperationException("The BlobAssetReference is null.");
                return ref box.value;
            }
        }
        public static BlobAssetReference<T> Null => default;
        /// <summary>
        /// Clears only this copy, so other copies still read the value, while Unity.Entities frees
        /// the blob for all copies.
        /// </summary>
        public void Dispose() { box = null; }
        public static BlobAssetReference<T> Create(T value) => new BlobAssetReference<T> { box = new BlobBox<T> { value = value } };
    }

    public struct BlobBuilderArray<T> where T : struct
    {
        internal T[] items;
        public int Length => items.Length;
        public ref T this[int index] => ref items[index];
    }

    public struct BlobBuilder : IDisposable
    {
        object root;
        public BlobBuilder(Allocator allocator, int chunkSize = 65536) { root = null; }
        public ref T ConstructRoot<T>() where T : struct
        {
            var box = new BlobBox<T>();
            root = box;
            return ref box.value;
        }
        public BlobBuilderArray<T> Allocate<T>(ref BlobArray<T> array, int length) where T : struct
        {
            array.items = new T[length];
            return new BlobBuilderArray<T> { items = array.items };
        }
        public ref T Allocate<T>(ref BlobPtr<T> ptr) where T : struct
        {
            ptr.box = new BlobBox<T>();
            return ref ptr.box.value;
        }
        public BlobAssetReference<T> CreateBlobAssetReference<T>(Allocator allocator) where T : struct
        {
            var src = (BlobBox<T>)root;
            // Copies the root by value, so its BlobArrays share arrays with the builder, unlike
            // Unity, which copies the whole blob.
            return new BlobAssetReference<T> { box = new BlobBox<T> { value = src.value } };
        }
        public void Dispose() { root = null; }
    }

    public class BlobAssetStore : IDisposable
    {
        internal readonly System.Collections.Generic.Dictionary<UnityEngine.GameObject, Entity> converted = new System.Collections.Generic.Dictionary<UnityEngine.GameObject, Entity>();
        public void Dispose() => converted.Clear();
    }
}
