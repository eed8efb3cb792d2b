// Stand-in for DigitalRune.Mathematics.Algebra's single-precision vectors (Vector2F, Vector3F):
// own code, the members that the callers use.
using System;

namespace DigitalRune.Mathematics.Algebra
{
    public struct Vector2F
    {
        public float X;
        public float Y;

        public Vector2F(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float Length => (float)Math.Sqrt(X * X + Y * Y);

        public static Vector2F operator -(Vector2F a, Vector2F b) => new Vector2F(a.X - b.X, a.Y - b.Y);
    }

    public struct Vector3F : IEquatable<Vector3F>
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3F(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static readonly Vector3F Zero = new Vector3F(0, 0, 0);

        public float Length => (float)Math.Sqrt(LengthSquared);

        public float LengthSquared => X * X + Y * Y + Z * Z;

        /// <summary>
        /// A copy of unit length; a zero vector stays zero.
        /// </summary>
        public Vector3F Normalized
        {
            get
            {
                // A zero vector comes back unchanged here; DigitalRune throws a
                // DivideByZeroException for it instead.
                var length = Length;
                return length == 0 ? this : this / length;
            }
        }

        /// <summary>
        /// Scales this vector to unit length in place.
        /// </summary>
        public void Normalize()
        {
            this = Normalized;
        }

        public static float Dot(Vector3F a, Vector3F b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        public static Vector3F Cross(Vector3F a, Vector3F b) =>
            new Vector3F(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        public static Vector3F Min(Vector3F a, Vector3F b) =>
            new Vector3F(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));

        public static Vector3F Max(Vector3F a, Vector3F b) =>
            new Vector3F(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));

        public static Vector3F operator +(Vector3F a, Vector3F b) => new Vector3F(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static Vector3F operator -(Vector3F a, Vector3F b) => new Vector3F(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        public static Vector3F operator -(Vector3F a) => new Vector3F(-a.X, -a.Y, -a.Z);

        public static Vector3F operator *(Vector3F a, float s) => new Vector3F(a.X * s, a.Y * s, a.Z * s);

        public static Vector3F operator *(float s, Vector3F a) => a * s;

        public static Vector3F operator /(Vector3F a, float s) => new Vector3F(a.X / s, a.Y / s, a.Z / s);

        public static bool operator ==(Vector3F a, Vector3F b) => a.Equals(b);

        public static bool operator !=(Vector3F a, Vector3F b) => !a.Equals(b);

        public bool Equals(Vector3F other) => X == other.X && Y == other.Y && Z == other.Z;

        public override bool Equals(object obj) => obj is Vector3F other && Equals(other);

        public override int GetHashCode() => (X.GetHashCode() * 397 ^ Y.GetHashCode()) * 397 ^ Z.GetHashCode();
    }
}
