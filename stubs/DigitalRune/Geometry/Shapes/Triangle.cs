// Stand-in for DigitalRune.Geometry.Shapes.Triangle (three corners) and Ray (an origin, a
// direction and a length). Own code.
using System;
using DigitalRune.Mathematics.Algebra;

namespace DigitalRune.Geometry.Shapes
{
    public struct Triangle : IEquatable<Triangle>
    {
        public Vector3F Vertex0;
        public Vector3F Vertex1;
        public Vector3F Vertex2;

        public Triangle(Vector3F vertex0, Vector3F vertex1, Vector3F vertex2)
        {
            Vertex0 = vertex0;
            Vertex1 = vertex1;
            Vertex2 = vertex2;
        }

        /// <summary>
        /// Indices other than 0 or 1 give Vertex2 here; DigitalRune throws for an index outside 0
        /// to 2.
        /// </summary>
        public Vector3F this[int index] => index == 0 ? Vertex0 : index == 1 ? Vertex1 : Vertex2;

        /// <summary>
        /// Unit normal of the counter-clockwise side; zero for a degenerate triangle.
        /// </summary>
        public Vector3F Normal => Vector3F.Cross(Vertex1 - Vertex0, Vertex2 - Vertex0).Normalized;

        internal Aabb Aabb => Aabb.Of(new[] { Vertex0, Vertex1, Vertex2 });

        public bool Equals(Triangle other) => Vertex0 == other.Vertex0 && Vertex1 == other.Vertex1 && Vertex2 == other.Vertex2;

        public override bool Equals(object obj) => obj is Triangle other && Equals(other);

        public override int GetHashCode() => (Vertex0.GetHashCode() * 397 ^ Vertex1.GetHashCode()) * 397 ^ Vertex2.GetHashCode();
    }

    public struct Ray
    {
        public Vector3F Origin;
        public Vector3F Direction;
        public float Length;

        public Ray(Vector3F origin, Vector3F direction, float length)
        {
            Origin = origin;
            Direction = direction;
            Length = length;
        }
    }
}
