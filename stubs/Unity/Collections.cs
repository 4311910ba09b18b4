// Stand-in for Unity.Collections, Unity.Jobs, Unity.Burst and Unity.Profiling: managed arrays, fixed strings, completed job handles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Unity.Collections
{
    public enum Allocator { Invalid, None, Temp, TempJob, Persistent }
    public enum NativeArrayOptions { UninitializedMemory, ClearMemory }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)] public class ReadOnlyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class DeallocateOnJobCompletionAttribute : Attribute { }

    /// <summary>A managed array with NativeArray's value semantics (copies share the storage).</summary>
    public struct NativeArray<T> : IDisposable, IEnumerable<T>
    {
        internal T[] array;
        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory) { array = new T[length]; }
        public NativeArray(T[] source, Allocator allocator) { array = (T[])source.Clone(); }
        public NativeArray(NativeArray<T> source, Allocator allocator) { array = (T[])source.array.Clone(); }
        public int Length => array?.Length ?? 0;
        public bool IsCreated => array != null;
        public T this[int index]
        {
            get => array[index];
            set => array[index] = value;
        }
        /// <summary>
        /// Clears only this copy; other copies keep the data, while Unity's Dispose invalidates
        /// every copy of the array.
        /// </summary>
        public void Dispose() { array = null; }
        public Unity.Jobs.JobHandle Dispose(Unity.Jobs.JobHandle inputDeps) { Dispose(); return inputDeps; }
        public T[] ToArray() => (T[])array.Clone();
        /// <summary>
        /// Unity throws when the lengths differ; here a longer source is cut to this array's length
        /// and only a shorter one throws.
        /// </summary>
        public void CopyFrom(T[] source) => Array.Copy(source, array, array.Length);
        public void CopyTo(T[] dest) => Array.Copy(array, dest, array.Length);
        public int IndexOf(T value) => array == null ? -1 : Array.IndexOf(array, value);
        public bool Contains(T value) => IndexOf(value) >= 0;
        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)(array ?? new T[0])).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }


    /// <summary>Up to 29 UTF-8 bytes, with a byte indexer, as Unity's FixedString32.</summary>
    [Serializable]
    public struct FixedString32 : IEquatable<FixedString32>, IComparable<FixedString32>
    {
        public const int UTF8MaxLengthInBytes = 29;
        byte[] bytes;
        int length;
        public FixedString32(string source)
        {
            var b = Encoding.UTF8.GetBytes(source ?? "");
            if (b.Length > UTF8MaxLengthInBytes) throw new ArgumentException($"String '{source}' is too long for FixedString32");
            bytes = b; length = b.Length;
        }
        public int Length
        {
            get => length;
            // Accepts any length, even above the 29-byte capacity, where Unity's setter rejects a
            // length out of range.
            set { var b = new byte[value]; if (bytes != null) Array.Copy(bytes, b, Math.Min(value, length)); bytes = b; length = value; }
        }
        public bool IsEmpty => length == 0;
        public int Capacity => UTF8MaxLengthInBytes;
        /// <summary>A byte of the UTF-8 text; writing changes this copy only.</summary>
        public byte this[int index]
        {
            get { if ((uint)index >= (uint)length) throw new IndexOutOfRangeException(); return bytes[index]; }
            set
            {
                if ((uint)index >= (uint)length) throw new IndexOutOfRangeException();
                var b = (byte[])bytes.Clone(); b[index] = value; bytes = b;
            }
        }
        public static implicit operator FixedString32(string s) => new FixedString32(s);
        public static FixedString32 operator +(FixedString32 a, string b) => new FixedString32(a.ToString() + b);
        public static FixedString32 operator +(FixedString32 a, FixedString32 b) => new FixedString32(a.ToString() + b.ToString());
        public static bool operator ==(FixedString32 a, FixedString32 b) => a.Equals(b);
        public static bool operator !=(FixedString32 a, FixedString32 b) => !a.Equals(b);
        public bool Equals(FixedString32 o)
        {
            if (length != o.length) return false;
            for (int i = 0; i < length; i++) if (bytes[i] != o.bytes[i]) return false;
            return true;
        }
        public override bool Equals(object o) => o is FixedString32 f && Equals(f) || o is string s && ToString() == s;
        public override int GetHashCode() => ToString().GetHashCode();
        public int CompareTo(FixedString32 o) => string.CompareOrdinal(ToString(), o.ToString());
        public override string ToString() => length == 0 ? "" : Encoding.UTF8.GetString(bytes, 0, length);
        public string Value => ToString();
    }
}

namespace Unity.Jobs
{
    /// <summary>Jobs run at once on the main thread, so every handle is already complete.</summary>
    public struct JobHandle
    {
        public void Complete() { }
        public static JobHandle CombineDependencies(JobHandle a, JobHandle b) => default;
        public static JobHandle CombineDependencies(JobHandle a, JobHandle b, JobHandle c) => default;
        public static JobHandle CombineDependencies(Unity.Collections.NativeArray<JobHandle> handles) => default;
    }
    public interface IJob { void Execute(); }
    public static class IJobExtensions
    {
        /// <summary>
        /// Runs the job at once on the calling thread and returns a default handle; Unity queues it
        /// for worker threads and finishes it at Complete or later.
        /// </summary>
        public static JobHandle Schedule<T>(this T job, JobHandle deps = default) where T : struct, IJob { job.Execute(); return default; }
        public static void Run<T>(this T job) where T : struct, IJob => job.Execute();
    }
}

namespace Unity.Burst
{
    public enum FloatMode { Default, Strict, Deterministic, Fast }
    public enum FloatPrecision { Standard, High, Medium, Low }
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method)]
    public class BurstCompileAttribute : Attribute
    {
        public BurstCompileAttribute() { }
        public BurstCompileAttribute(FloatPrecision p, FloatMode m) { }
        public FloatMode FloatMode { get; set; }
        public FloatPrecision FloatPrecision { get; set; }
    }
}
namespace Unity.Burst.Intrinsics
{
    public static class X86 { public static bool IsSseSupported => false; }
}
namespace Unity.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null) { if (!condition) throw new Exception("Assertion failed: " + message); }
    }
}
namespace Unity.Profiling
{
    public struct ProfilerMarker
    {
        public ProfilerMarker(string name) { }
        /// <summary>
        /// Records nothing; Unity's marker opens a profiler sample.
        /// </summary>
        public void Begin() { }
        public void End() { }
    }
}
