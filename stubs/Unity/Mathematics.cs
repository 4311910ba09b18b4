// Stand-in for Unity.Mathematics: float2/3/4, float4x4, quaternion, math and Random.
using System;

namespace Unity.Mathematics
{
    [Serializable]
    public struct float2 : IEquatable<float2>
    {
        public float x, y;
        public float2(float x, float y) { this.x = x; this.y = y; }
        public float2(float v) { x = y = v; }
        public static float2 zero => default;
        public static float2 operator +(float2 a, float2 b) => new float2(a.x + b.x, a.y + b.y);
        public static float2 operator -(float2 a, float2 b) => new float2(a.x - b.x, a.y - b.y);
        public static float2 operator -(float2 a) => new float2(-a.x, -a.y);
        public static float2 operator *(float2 a, float b) => new float2(a.x * b, a.y * b);
        public static float2 operator *(float b, float2 a) => new float2(a.x * b, a.y * b);
        public static float2 operator *(float2 a, float2 b) => new float2(a.x * b.x, a.y * b.y);
        public static float2 operator /(float2 a, float b) => new float2(a.x / b, a.y / b);
        public static implicit operator float2(UnityEngine.Vector2 v) => new float2(v.x, v.y);
        public static implicit operator UnityEngine.Vector2(float2 v) => new UnityEngine.Vector2(v.x, v.y);
        /// <summary>
        /// Any index other than 0 reads or writes y in this stub. Unity.Mathematics, with
        /// collection checks enabled, throws ArgumentException for an index outside 0 to 1 instead.
        /// </summary>
        public float this[int i] { get => i == 0 ? x : y; set { if (i == 0) x = value; else y = value; } }
        public bool Equals(float2 o) => x == o.x && y == o.y;
        public override bool Equals(object o) => o is float2 v && Equals(v);
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => $"float2({x}f, {y}f)";
    }

    [Serializable]
    public struct float3 : IEquatable<float3>
    {
        public float x, y, z;
        public float3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float3(float v) { x = y = z = v; }
        public float3(float2 xy, float z) { x = xy.x; y = xy.y; this.z = z; }
        public static float3 zero => default;
        public float2 xy => new float2(x, y);
        public float3 xyz => this;
        /// <summary>
        /// Any index above 1, and any negative index, falls through to z in this stub.
        /// Unity.Mathematics, with collection checks enabled, throws ArgumentException for an index
        /// outside 0 to 2 instead.
        /// </summary>
        public float this[int i]
        {
            get => i == 0 ? x : i == 1 ? y : z;
            set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
        }
        public static float3 operator +(float3 a, float3 b) => new float3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static float3 operator -(float3 a, float3 b) => new float3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static float3 operator -(float3 a) => new float3(-a.x, -a.y, -a.z);
        public static float3 operator *(float3 a, float3 b) => new float3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static float3 operator *(float3 a, float b) => new float3(a.x * b, a.y * b, a.z * b);
        public static float3 operator *(float b, float3 a) => new float3(a.x * b, a.y * b, a.z * b);
        public static float3 operator /(float3 a, float b) => new float3(a.x / b, a.y / b, a.z / b);
        public static float3 operator /(float3 a, float3 b) => new float3(a.x / b.x, a.y / b.y, a.z / b.z);
        public static float3 operator +(float3 a, float b) => new float3(a.x + b, a.y + b, a.z + b);
        public static float3 operator -(float3 a, float b) => new float3(a.x - b, a.y - b, a.z - b);
        public static bool3 operator ==(float3 a, float3 b) => new bool3(a.x == b.x, a.y == b.y, a.z == b.z);
        public static bool3 operator !=(float3 a, float3 b) => new bool3(a.x != b.x, a.y != b.y, a.z != b.z);
        public static implicit operator float3(UnityEngine.Vector3 v) => new float3(v.x, v.y, v.z);
        public static implicit operator UnityEngine.Vector3(float3 v) => new UnityEngine.Vector3(v.x, v.y, v.z);
        public static implicit operator float3(float v) => new float3(v);
        public bool Equals(float3 o) => x == o.x && y == o.y && z == o.z;
        public override bool Equals(object o) => o is float3 v && Equals(v);
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => $"float3({x}f, {y}f, {z}f)";
    }

    public struct bool3
    {
        public bool x, y, z;
        public bool3(bool x, bool y, bool z) { this.x = x; this.y = y; this.z = z; }
    }

    [Serializable]
    public struct float4 : IEquatable<float4>
    {
        public float x, y, z, w;
        public float4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public float4(float3 xyz, float w) { x = xyz.x; y = xyz.y; z = xyz.z; this.w = w; }
        public float3 xyz => new float3(x, y, z);
        /// <summary>
        /// Any index above 2, and any negative index, falls through to w in this stub.
        /// Unity.Mathematics, with collection checks enabled, throws ArgumentException for an index
        /// outside 0 to 3 instead.
        /// </summary>
        public float this[int i]
        {
            get => i == 0 ? x : i == 1 ? y : i == 2 ? z : w;
            set { if (i == 0) x = value; else if (i == 1) y = value; else if (i == 2) z = value; else w = value; }
        }
        public static float4 operator +(float4 a, float4 b) => new float4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w);
        public static float4 operator *(float4 a, float b) => new float4(a.x * b, a.y * b, a.z * b, a.w * b);
        public static implicit operator float4(UnityEngine.Vector4 v) => new float4(v.x, v.y, v.z, v.w);
        public static implicit operator UnityEngine.Vector4(float4 v) => new UnityEngine.Vector4(v.x, v.y, v.z, v.w);
        public static implicit operator float4(UnityEngine.Color c) => new float4(c.r, c.g, c.b, c.a);
        public bool Equals(float4 o) => x == o.x && y == o.y && z == o.z && w == o.w;
        public override bool Equals(object o) => o is float4 v && Equals(v);
        public override int GetHashCode() => HashCode.Combine(x, y, z, w);
        public override string ToString() => $"float4({x}f, {y}f, {z}f, {w}f)";
    }


    /// <summary>Column-major 4x4 matrix (c0..c3 are columns).</summary>
    [Serializable]
    public struct float4x4
    {
        public float4 c0, c1, c2, c3;
        public float4x4(float4 c0, float4 c1, float4 c2, float4 c3) { this.c0 = c0; this.c1 = c1; this.c2 = c2; this.c3 = c3; }
        public float4x4(quaternion r, float3 t)
        {
            var m = new float3x3(r);
            c0 = new float4(m.c0, 0); c1 = new float4(m.c1, 0); c2 = new float4(m.c2, 0); c3 = new float4(t, 1);
        }
        public static float4x4 identity => new float4x4(new float4(1, 0, 0, 0), new float4(0, 1, 0, 0), new float4(0, 0, 1, 0), new float4(0, 0, 0, 1));
        public static float4x4 TRS(float3 t, quaternion r, float3 s)
        {
            var m = new float3x3(r);
            return new float4x4(new float4(m.c0 * s.x, 0), new float4(m.c1 * s.y, 0), new float4(m.c2 * s.z, 0), new float4(t, 1));
        }
        public static float4x4 Scale(float3 s) => TRS(float3.zero, quaternion.identity, s);
    }

    [Serializable]
    public struct float3x3
    {
        public float3 c0, c1, c2;
        public float3x3(float3 c0, float3 c1, float3 c2) { this.c0 = c0; this.c1 = c1; this.c2 = c2; }
        public float3x3(quaternion q)
        {
            float x = q.value.x, y = q.value.y, z = q.value.z, w = q.value.w;
            c0 = new float3(1 - 2 * (y * y + z * z), 2 * (x * y + w * z), 2 * (x * z - w * y));
            c1 = new float3(2 * (x * y - w * z), 1 - 2 * (x * x + z * z), 2 * (y * z + w * x));
            c2 = new float3(2 * (x * z + w * y), 2 * (y * z - w * x), 1 - 2 * (x * x + y * y));
        }
    }

    [Serializable]
    public struct quaternion : IEquatable<quaternion>
    {
        public float4 value;
        public quaternion(float x, float y, float z, float w) { value = new float4(x, y, z, w); }
        public quaternion(float4 v) { value = v; }
        public quaternion(float3x3 m)
        {
            UnityEngine.Quaternion q = UnityEngine.Quaternion.FromBasis(m.c0, m.c1, m.c2);
            value = new float4(q.x, q.y, q.z, q.w);
        }
        public static readonly quaternion identity = new quaternion(0, 0, 0, 1);
        public static quaternion AxisAngle(float3 axis, float angle)
        {
            axis = math.normalize(axis);
            float s = (float)Math.Sin(angle * 0.5f);
            return new quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(angle * 0.5f));
        }
        public static quaternion RotateX(float a) => AxisAngle(new float3(1, 0, 0), a);
        public static quaternion RotateY(float a) => AxisAngle(new float3(0, 1, 0), a);
        public static quaternion RotateZ(float a) => AxisAngle(new float3(0, 0, 1), a);
        /// <summary>Euler angles in radians applied z, then x, then y.</summary>
        public static quaternion EulerZXY(float3 r) => math.mul(RotateY(r.y), math.mul(RotateX(r.x), RotateZ(r.z)));
        public static quaternion EulerZXY(float x, float y, float z) => EulerZXY(new float3(x, y, z));
        public static quaternion Euler(float3 r) => EulerZXY(r);
        public static quaternion Euler(float x, float y, float z) => EulerZXY(new float3(x, y, z));
        public static quaternion LookRotation(float3 forward, float3 up)
        {
            float3 t = math.normalize(math.cross(up, forward));
            return new quaternion(new float3x3(t, math.cross(forward, t), forward));
        }
        /// <summary>LookRotation that returns identity when forward or up is degenerate (zero, or parallel).</summary>
        public static quaternion LookRotationSafe(float3 forward, float3 up)
        {
            float fl = math.lengthsq(forward), ul = math.lengthsq(up);
            forward = math.normalizesafe(forward);
            float3 t = math.cross(up, forward);
            float tl = math.lengthsq(t);
            if (fl < 1e-35f || ul < 1e-35f || tl < 1e-35f * fl * ul || float.IsNaN(tl)) return identity;
            t = t / (float)Math.Sqrt(tl);
            return new quaternion(new float3x3(t, math.cross(forward, t), forward));
        }
        public static implicit operator quaternion(UnityEngine.Quaternion q) => new quaternion(q.x, q.y, q.z, q.w);
        public static implicit operator UnityEngine.Quaternion(quaternion q) => new UnityEngine.Quaternion(q.value.x, q.value.y, q.value.z, q.value.w);
        public bool Equals(quaternion o) => value.Equals(o.value);
        public override bool Equals(object o) => o is quaternion q && Equals(q);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => $"quaternion({value.x}f, {value.y}f, {value.z}f, {value.w}f)";
    }

    public static partial class math
    {
        public const float PI = (float)Math.PI;
        public static float3 up() => new float3(0, 1, 0);
        public static float3 down() => new float3(0, -1, 0);
        public static float3 forward() => new float3(0, 0, 1);
        public static float3 back() => new float3(0, 0, -1);
        public static float3 left() => new float3(-1, 0, 0);
        public static float3 right() => new float3(1, 0, 0);
        public static float abs(float x) => Math.Abs(x);
        public static int abs(int x) => Math.Abs(x);
        public static float3 abs(float3 v) => new float3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        public static float min(float a, float b) => Math.Min(a, b);
        public static int min(int a, int b) => Math.Min(a, b);
        public static float max(float a, float b) => Math.Max(a, b);
        public static int max(int a, int b) => Math.Max(a, b);
        public static float3 min(float3 a, float3 b) => new float3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
        public static float3 max(float3 a, float3 b) => new float3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
        public static float clamp(float x, float a, float b) => Math.Max(a, Math.Min(b, x));
        public static int clamp(int x, int a, int b) => Math.Max(a, Math.Min(b, x));
        public static float saturate(float x) => clamp(x, 0, 1);
        public static float lerp(float a, float b, float t) => a + (b - a) * t;
        public static float3 lerp(float3 a, float3 b, float t) => a + (b - a) * t;
        public static float sin(float x) => (float)Math.Sin(x);
        public static float cos(float x) => (float)Math.Cos(x);
        public static float atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float round(float x) => (float)Math.Round(x);
        public static float sign(float x) => x > 0 ? 1 : x < 0 ? -1 : 0;
        public static float radians(float deg) => deg * PI / 180f;
        public static float degrees(float rad) => rad * 180f / PI;
        public static float dot(float2 a, float2 b) => a.x * b.x + a.y * b.y;
        public static float dot(float3 a, float3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float dot(float4 a, float4 b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        public static float3 cross(float3 a, float3 b) => new float3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static float length(float2 v) => (float)Math.Sqrt(dot(v, v));
        public static float length(float3 v) => (float)Math.Sqrt(dot(v, v));
        public static float lengthsq(float3 v) => dot(v, v);
        public static float distance(float2 a, float2 b) => length(a - b);
        public static float distance(float3 a, float3 b) => length(a - b);
        public static float2 normalize(float2 v) => v / length(v);
        public static float3 normalize(float3 v) => v * (1f / length(v));
        public static float4 normalize(float4 v) => v * (1f / (float)Math.Sqrt(dot(v, v)));
        public static float3 normalizesafe(float3 v, float3 defaultValue = default)
        {
            float l = dot(v, v);
            return l > 1.17549435e-38f ? v * (1f / (float)Math.Sqrt(l)) : defaultValue;
        }
        public static bool all(bool3 b) => b.x && b.y && b.z;
        public static bool any(bool3 b) => b.x || b.y || b.z;
        public static float3 select(float3 a, float3 b, bool c) => c ? b : a;
        public static float select(float a, float b, bool c) => c ? b : a;

        public static quaternion normalize(quaternion q) => new quaternion(normalize(q.value));
        public static quaternion conjugate(quaternion q) => new quaternion(-q.value.x, -q.value.y, -q.value.z, q.value.w);
        public static quaternion inverse(quaternion q) => new quaternion(conjugate(q).value * (1f / dot(q.value, q.value)));
        public static float dot(quaternion a, quaternion b) => dot(a.value, b.value);
        public static quaternion mul(quaternion a, quaternion b)
        {
            float4 x = a.value, y = b.value;
            return new quaternion(
                x.w * y.x + x.x * y.w + x.y * y.z - x.z * y.y,
                x.w * y.y + x.y * y.w + x.z * y.x - x.x * y.z,
                x.w * y.z + x.z * y.w + x.x * y.y - x.y * y.x,
                x.w * y.w - x.x * y.x - x.y * y.y - x.z * y.z);
        }
        public static float3 mul(quaternion q, float3 v)
        {
            float3 u = q.value.xyz;
            float3 t = 2 * cross(u, v);
            return v + q.value.w * t + cross(u, t);
        }
        public static float3 rotate(quaternion q, float3 v) => mul(q, v);
        public static float4 mul(float4x4 m, float4 v) => m.c0 * v.x + m.c1 * v.y + m.c2 * v.z + m.c3 * v.w;
        public static float4x4 mul(float4x4 a, float4x4 b) => new float4x4(mul(a, b.c0), mul(a, b.c1), mul(a, b.c2), mul(a, b.c3));
        public static float3 transform(float4x4 m, float3 p) => mul(m, new float4(p, 1)).xyz;
        public static float3 forward(quaternion q) => mul(q, new float3(0, 0, 1));
        /// <summary>Normalized linear interpolation of two rotations.</summary>
        public static quaternion nlerp(quaternion q1, quaternion q2, float t)
        {
            float d = dot(q1, q2);
            float w1 = 1 - t, w2 = d < 0 ? -t : t;
            return normalize(new quaternion(q1.value * w1 + q2.value * w2));
        }
    }

    /// <summary>Xorshift random generator; a zero seed is rejected, as in Unity.Mathematics.</summary>
    [Serializable]
    public struct Random
    {
        public uint state;
        public Random(uint seed)
        {
            if (seed == 0) throw new ArgumentException("Seed must be non-zero");
            state = seed;
            NextState();
        }
        public void InitState(uint seed = 0x6E624EB7u) { if (seed == 0) throw new ArgumentException("Seed must be non-zero"); state = seed; NextState(); }
        uint NextState()
        {
            if (state == 0) throw new InvalidOperationException("Random is not initialized");
            uint t = state;
            state ^= state << 13; state ^= state >> 17; state ^= state << 5;
            return t;
        }
        public int NextInt() => (int)NextState() ^ -2147483648;
        /// <summary>[0, max)</summary>
        public int NextInt(int max) => max <= 0 ? 0 : (int)((NextState() * (ulong)max) >> 32);
        /// <summary>[min, max)</summary>
        public int NextInt(int min, int max) => max <= min ? min : min + (int)((NextState() * (ulong)(uint)(max - min)) >> 32);
        /// <summary>[0, 1)</summary>
        public float NextFloat() => (NextState() >> 9) * (1f / 8388608f);
        public float NextFloat(float max) => NextFloat() * max;
        public float NextFloat(float min, float max) => min + NextFloat() * (max - min);
    }
}
