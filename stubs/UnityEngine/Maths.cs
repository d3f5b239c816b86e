// Stand-in for the Unity engine's maths types: vectors, quaternions (worked by System.Numerics), Mathf,
// Rect and Random, with their real maths.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => default;
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one => new(1, 1, 1);
        public static Vector3 up => new(0, 1, 0);
        public static Vector3 left => new(-1, 0, 0);
        public static Vector3 forward => new(0, 0, 1);
        public float magnitude => MathF.Sqrt(Dot(this, this));
        /// <summary>
        /// A zero or tiny vector divides by its magnitude of 0 here and gives NaN in each part,
        /// where Unity returns the zero vector.
        /// </summary>
        public Vector3 normalized => this / magnitude;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        internal N.Vector3 N => new(x, y, z);
    }

    public struct Quaternion
    {
        internal N.Quaternion q;

        Quaternion(N.Quaternion q) => this.q = q;

        public static Quaternion identity => new(N.Quaternion.Identity);

        /// <summary>Turns z degrees about z, then x about x, then y about y.</summary>
        public static Quaternion Euler(Vector3 euler) =>
            new(N.Quaternion.CreateFromYawPitchRoll(euler.y * Mathf.Deg2Rad, euler.x * Mathf.Deg2Rad, euler.z * Mathf.Deg2Rad));

        public static Quaternion Inverse(Quaternion r) => new(N.Quaternion.Inverse(r.q));
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new(N.Quaternion.Slerp(a.q, b.q, Mathf.Clamp01(t)));

        /// <summary>Turns +Z to forward, keeping +Y toward up.</summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            // A zero forward gives NaN here through normalized, where Unity returns the identity
            // rotation.
            var z = forward.normalized;
            var x = Vector3.Cross(up, z).normalized;
            var y = Vector3.Cross(z, x);
            return new(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(x.x, x.y, x.z, 0, y.x, y.y, y.z, 0, z.x, z.y, z.z, 0, 0, 0, 0, 1)));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);

        public static Vector3 operator *(Quaternion r, Vector3 v)
        {
            var turned = N.Vector3.Transform(v.N, r.q);
            return new(turned.X, turned.Y, turned.Z);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Vector2 min => new(x, y);
        public Vector2 max => new(x + width, y + height);
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI, Infinity = float.PositiveInfinity;

        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0, 1);
        public static float Lerp(float a, float b, float t) => LerpUnclamped(a, b, Clamp01(t));
        public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
        public static float InverseLerp(float a, float b, float value) => a != b ? Clamp01((value - a) / (b - a)) : 0;
        public static float Repeat(float t, float length) => Clamp(t - MathF.Floor(t / length) * length, 0, length);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Tan(float f) => MathF.Tan(f);

        /// <summary>One frame of a critically damped spring that settles in about smoothTime.</summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            // Unlike Unity's, this uses the exact exponential and has no maxSpeed limit and no
            // guard against passing the target.
            float omega = 2 / Max(0.0001f, smoothTime), dt = Time.deltaTime, decay = MathF.Exp(-omega * dt);
            float offset = current - target, pull = (currentVelocity + omega * offset) * dt;
            currentVelocity = (currentVelocity - omega * pull) * decay;
            return target + (offset + pull) * decay;
        }

        /// <summary>Gradient noise in 0..1, 0.5 on whole-number points.</summary>
        public static float PerlinNoise(float x, float y)
        {
            int ix = (int)MathF.Floor(x), iy = (int)MathF.Floor(y);
            float fx = x - ix, fy = y - iy, u = Fade(fx), v = Fade(fy);
            float bottom = LerpUnclamped(Gradient(ix, iy, fx, fy), Gradient(ix + 1, iy, fx - 1, fy), u);
            float top = LerpUnclamped(Gradient(ix, iy + 1, fx, fy - 1), Gradient(ix + 1, iy + 1, fx - 1, fy - 1), u);
            return Clamp01(0.5f + 0.5f * LerpUnclamped(bottom, top, v));
        }

        static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);

        static float Gradient(int ix, int iy, float dx, float dy)
        {
            var hash = (uint)(ix * 73856093 ^ iy * 19349663) * 2654435761u >> 29;
            return ((hash & 1) == 0 ? dx : -dx) + ((hash & 2) == 0 ? dy : -dy);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new();

        /// <summary>
        /// NextDouble stays below 1, so max is never returned here, whereas Unity's float Range
        /// includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

        /// <summary>max is excluded.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }
}
