// Stand-in for DigitalRune.Geometry.Shapes.Shape, the base of every collision shape. Own code:
// each shape gives its bounding box, a point inside it, its surface as triangles and, for solid
// shapes, a test whether a point lies inside.
using System.Collections.Generic;
using System.Linq;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Mathematics.Algebra;

namespace DigitalRune.Geometry.Shapes
{
    public abstract class Shape
    {
        /// <summary>
        /// A point inside the shape (or on it), in the shape's own coordinates.
        /// </summary>
        public abstract Vector3F InnerPoint { get; }

        /// <summary>
        /// The shape's surface as triangles in its own coordinates. Flat and exact shapes need no
        /// refinement, so both arguments are ignored.
        /// </summary>
        public abstract TriangleMesh GetMesh(float relativeError, int iterationLimit);

        public abstract Shape Clone();

        /// <summary>
        /// Bounding box in the shape's own coordinates.
        /// </summary>
        public Aabb GetAabb() => Aabb.Of(GetMesh(0, 1).Vertices);

        /// <summary>
        /// Parts of the surface that a contact reports as one feature, each with its triangles.
        /// </summary>
        internal virtual IEnumerable<(int Feature, IList<Triangle> Triangles)> GetFeatures()
        {
            var mesh = GetMesh(0, 1);
            yield return (-1, Enumerable.Range(0, mesh.NumberOfTriangles).Select(mesh.GetTriangle).ToList());
        }

        /// <summary>
        /// Whether a point in the shape's own coordinates lies inside a solid shape. Surfaces hold
        /// no inside.
        /// </summary>
        internal virtual bool Contains(Vector3F localPoint) => false;
    }
}
