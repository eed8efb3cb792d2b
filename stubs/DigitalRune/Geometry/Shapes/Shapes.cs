// Stand-in for DigitalRune.Geometry.Shapes' box, triangle, ray and composite shapes. Own code,
// the members that the callers use.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Mathematics.Algebra;

namespace DigitalRune.Geometry.Shapes
{
    /// <summary>
    /// A solid box centred on the origin with the given extents along X, Y and Z.
    /// </summary>
    public class BoxShape : Shape
    {
        public BoxShape(float widthX, float widthY, float widthZ)
        {
            WidthX = widthX;
            WidthY = widthY;
            WidthZ = widthZ;
        }

        public float WidthX { get; set; }

        public float WidthY { get; set; }

        public float WidthZ { get; set; }

        public override Vector3F InnerPoint => Vector3F.Zero;

        public override Shape Clone() => new BoxShape(WidthX, WidthY, WidthZ);

        /// <summary>
        /// Twelve triangles, two per face, wound counter-clockwise seen from outside.
        /// </summary>
        public override TriangleMesh GetMesh(float relativeError, int iterationLimit)
        {
            float x = Math.Abs(WidthX) / 2, y = Math.Abs(WidthY) / 2, z = Math.Abs(WidthZ) / 2;
            var mesh = new TriangleMesh();
            for (int i = 0; i < 8; i++)
            {
                mesh.Vertices.Add(new Vector3F((i & 1) == 0 ? -x : x, (i & 2) == 0 ? -y : y, (i & 4) == 0 ? -z : z));
            }
            mesh.Indices.AddRange(new[]
            {
                0, 2, 1, 1, 2, 3, // bottom
                4, 5, 6, 5, 7, 6, // top
                0, 1, 4, 1, 5, 4, // front (-y)
                2, 6, 3, 3, 6, 7, // back (+y)
                0, 4, 2, 2, 4, 6, // left (-x)
                1, 3, 5, 3, 7, 5, // right (+x)
            });
            return mesh;
        }

        internal override bool Contains(Vector3F localPoint) =>
            Math.Abs(localPoint.X) <= Math.Abs(WidthX) / 2 && Math.Abs(localPoint.Y) <= Math.Abs(WidthY) / 2 && Math.Abs(localPoint.Z) <= Math.Abs(WidthZ) / 2;
    }

    public class TriangleShape : Shape
    {
        public TriangleShape(Vector3F vertex0, Vector3F vertex1, Vector3F vertex2)
        {
            Triangle = new Triangle(vertex0, vertex1, vertex2);
        }

        public Triangle Triangle { get; }

        public override Vector3F InnerPoint => (Triangle.Vertex0 + Triangle.Vertex1 + Triangle.Vertex2) / 3;

        public override Shape Clone() => new TriangleShape(Triangle.Vertex0, Triangle.Vertex1, Triangle.Vertex2);

        public override TriangleMesh GetMesh(float relativeError, int iterationLimit)
        {
            var mesh = new TriangleMesh();
            mesh.Add(Triangle, false);
            return mesh;
        }
    }

    /// <summary>
    /// A ray of finite length. Its direction is kept at unit length.
    /// </summary>
    public class RayShape : Shape
    {
        private Vector3F _direction = new Vector3F(1, 0, 0);

        public RayShape()
        {
        }

        public RayShape(Vector3F origin, Vector3F direction, float length)
        {
            Origin = origin;
            Direction = direction;
            Length = length;
        }

        public Vector3F Origin { get; set; }

        public Vector3F Direction
        {
            get => _direction;
            set => _direction = value.Normalized;
        }

        public float Length { get; set; }

        /// <summary>
        /// When set, a contact query reports only the hit nearest to the origin.
        /// </summary>
        public bool StopsAtFirstHit { get; set; }

        public override Vector3F InnerPoint => Origin;

        public override Shape Clone() => new RayShape(Origin, Direction, Length) { StopsAtFirstHit = StopsAtFirstHit };

        /// <summary>
        /// A ray has no surface; its mesh is the degenerate triangle along its segment, so that
        /// its bounding box covers the segment.
        /// </summary>
        public override TriangleMesh GetMesh(float relativeError, int iterationLimit)
        {
            var mesh = new TriangleMesh();
            mesh.Add(new Triangle(Origin, Origin + Direction * Length, Origin), false);
            return mesh;
        }

        internal override IEnumerable<(int Feature, IList<Triangle> Triangles)> GetFeatures()
        {
            yield break;
        }
    }

    /// <summary>
    /// Several geometric objects, each placed by its own pose, that act as one shape. A contact's
    /// feature is the index of the child that was touched.
    /// </summary>
    public class CompositeShape : Shape
    {
        public Collection<IGeometricObject> Children { get; } = new Collection<IGeometricObject>();

        public override Vector3F InnerPoint =>
            Children.Count == 0 ? Vector3F.Zero : Children[0].Pose.ToWorldPosition(Children[0].Shape.InnerPoint);

        public override Shape Clone()
        {
            var clone = new CompositeShape();
            foreach (var child in Children)
            {
                clone.Children.Add(new GeometricObject(child.Shape.Clone(), child.Scale, child.Pose));
            }
            return clone;
        }

        public override TriangleMesh GetMesh(float relativeError, int iterationLimit)
        {
            var mesh = new TriangleMesh();
            foreach (var (_, triangles) in GetFeatures())
            {
                foreach (var triangle in triangles)
                {
                    mesh.Add(triangle, false);
                }
            }
            return mesh;
        }

        internal override IEnumerable<(int Feature, IList<Triangle> Triangles)> GetFeatures()
        {
            for (int i = 0; i < Children.Count; i++)
            {
                var child = Children[i];
                var triangles = child.Shape.GetFeatures().SelectMany(f => f.Triangles)
                    .Select(t => Placement.ToWorld(child, t)).ToList();
                yield return (i, triangles);
            }
        }

        internal override bool Contains(Vector3F localPoint) =>
            Children.Any(child => child.Shape.Contains(Placement.ToLocal(child, localPoint)));
    }

    /// <summary>
    /// Moves points between a geometric object's own coordinates and its parent's: scale first,
    /// then the pose.
    /// </summary>
    internal static class Placement
    {
        public static Vector3F ToWorld(IGeometricObject obj, Vector3F point) =>
            obj.Pose.ToWorldPosition(new Vector3F(point.X * obj.Scale.X, point.Y * obj.Scale.Y, point.Z * obj.Scale.Z));

        public static Triangle ToWorld(IGeometricObject obj, Triangle t) =>
            new Triangle(ToWorld(obj, t.Vertex0), ToWorld(obj, t.Vertex1), ToWorld(obj, t.Vertex2));

        public static Vector3F ToLocal(IGeometricObject obj, Vector3F point)
        {
            var scaled = obj.Pose.ToLocalPosition(point);
            return new Vector3F(scaled.X / obj.Scale.X, scaled.Y / obj.Scale.Y, scaled.Z / obj.Scale.Z);
        }
    }
}
