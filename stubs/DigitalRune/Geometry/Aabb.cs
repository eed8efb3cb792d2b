// Stand-in for DigitalRune.Geometry.Shapes.Aabb: an axis-aligned bounding box. Own code.
using System;
using System.Collections.Generic;
using DigitalRune.Mathematics.Algebra;

namespace DigitalRune.Geometry.Shapes
{
    public struct Aabb
    {
        public Vector3F Minimum;
        public Vector3F Maximum;

        public Aabb(Vector3F minimum, Vector3F maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        /// <summary>
        /// A box that holds nothing and overlaps nothing; merging with it gives the other box.
        /// </summary>
        internal static readonly Aabb Empty = new Aabb(
            new Vector3F(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity),
            new Vector3F(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity));

        internal static Aabb Merge(Aabb a, Aabb b) => new Aabb(Vector3F.Min(a.Minimum, b.Minimum), Vector3F.Max(a.Maximum, b.Maximum));

        internal static Aabb Of(IEnumerable<Vector3F> points)
        {
            var box = Empty;
            foreach (var p in points)
            {
                box = new Aabb(Vector3F.Min(box.Minimum, p), Vector3F.Max(box.Maximum, p));
            }
            return box;
        }

        /// <summary>
        /// Touching boxes overlap.
        /// </summary>
        internal static bool HaveContact(Aabb a, Aabb b) =>
            a.Minimum.X <= b.Maximum.X && b.Minimum.X <= a.Maximum.X &&
            a.Minimum.Y <= b.Maximum.Y && b.Minimum.Y <= a.Maximum.Y &&
            a.Minimum.Z <= b.Maximum.Z && b.Minimum.Z <= a.Maximum.Z;

        /// <summary>
        /// Slab test of the ray's segment (origin to origin + length * direction) against the box.
        /// </summary>
        internal static bool HaveContact(Aabb box, Ray ray)
        {
            double tMin = 0, tMax = ray.Length;
            double[] origin = { ray.Origin.X, ray.Origin.Y, ray.Origin.Z };
            double[] direction = { ray.Direction.X, ray.Direction.Y, ray.Direction.Z };
            double[] min = { box.Minimum.X, box.Minimum.Y, box.Minimum.Z };
            double[] max = { box.Maximum.X, box.Maximum.Y, box.Maximum.Z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(direction[axis]) < 1e-12)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis])
                    {
                        return false;
                    }
                    continue;
                }
                double t1 = (min[axis] - origin[axis]) / direction[axis];
                double t2 = (max[axis] - origin[axis]) / direction[axis];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
