// Stand-in for the Unity engine's vectors, rotations and colours, which can't be had here;
// System.Numerics does the arithmetic.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 right => new Vector2(1, 0);

        /// <summary>
        /// A zero vector stays zero.
        /// </summary>
        public Vector2 normalized {
            get {
                float length = MathF.Sqrt(x * x + y * y);
                return length == 0 ? this : new Vector2(x / length, y / length);
            }
        }

        public static float Dot(Vector2 a, Vector2 b) {
            return a.x * b.x + a.y * b.y;
        }
        public static Vector2 operator -(Vector2 v) {
            return new Vector2(-v.x, -v.y);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);

        internal N.Vector3 n => new N.Vector3(x, y, z);
        internal static Vector3 From(N.Vector3 v) {
            return new Vector3(v.X, v.Y, v.Z);
        }

        /// <summary>
        /// A zero vector stays zero.
        /// </summary>
        public void Normalize() {
            if (n != N.Vector3.Zero) {
                this = From(N.Vector3.Normalize(n));
            }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return From(a.n + b.n);
        }
        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return From(a.n - b.n);
        }
        public static Vector3 operator *(Vector3 v, float d) {
            return From(v.n * d);
        }

        public override string ToString() {
            return FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
        }
    }

    public struct Quaternion
    {
        N.Quaternion q;

        Quaternion(N.Quaternion q) {
            this.q = q;
        }

        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
        internal Quaternion inverse => new Quaternion(N.Quaternion.Inverse(q));

        /// <summary>
        /// Angle in degrees; a zero axis gives no rotation.
        /// </summary>
        public static Quaternion AngleAxis(float angle, Vector3 axis) {
            axis.Normalize();
            return axis.n == N.Vector3.Zero ? identity : new Quaternion(N.Quaternion.CreateFromAxisAngle(axis.n, angle * MathF.PI / 180));
        }
        /// <summary>
        /// Degrees, turned about z, then x, then y, as the engine does.
        /// </summary>
        public static Quaternion Euler(Vector3 euler) {
            return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(euler.y * MathF.PI / 180, euler.x * MathF.PI / 180, euler.z * MathF.PI / 180));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) {
            return new Quaternion(a.q * b.q);
        }
        public static Vector3 operator *(Quaternion rotation, Vector3 v) {
            return Vector3.From(N.Vector3.Transform(v.n, rotation.q));
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }
}
