// Stand-in for devDept Eyeshot's entities as the WPF view uses them (devDept.Eyeshot.Entities:
// Entity transforms and flags, Mesh copies, Text, Circle, Region and its sweep, CompositeCurve,
// Block, BlockReference): own code. Transforms move the vertices; a circle is a 32-sided polygon;
// a region swept along a line becomes a closed prism mesh. Drawing hooks do nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using devDept.Graphics;

namespace devDept.Eyeshot.Entities
{
    public enum regenType { DoNotRegen, RegenAndCompile, CompileOnly }

    public enum normalAveragingType { None, Averaged, AveragedByAngle }

    public enum sweepMethodType { Normal, CorrectSelfIntersections }

    public abstract partial class Entity
    {
        public virtual Point3D[] Vertices { get; set; } = new Point3D[0];
        public bool Selected { get; set; }
        public object EntityData { get; set; }
        public regenType RegenMode { get; set; }
        public Point3D BoxMin => Vertices.Length == 0 ? new Point3D() : new Point3D(Vertices.Min(p => p.X), Vertices.Min(p => p.Y), Vertices.Min(p => p.Z));
        public Point3D BoxMax => Vertices.Length == 0 ? new Point3D() : new Point3D(Vertices.Max(p => p.X), Vertices.Max(p => p.Y), Vertices.Max(p => p.Z));
        public Size3D BoxSize => new Size3D(BoxMax.X - BoxMin.X, BoxMax.Y - BoxMin.Y, BoxMax.Z - BoxMin.Z);

        public virtual object Clone() => MemberwiseClone();

        public virtual void Translate(Vector3D v) => TransformVertices(p => p + v);

        public virtual void Scale(double x, double y, double z) => TransformVertices(p => new Point3D(p.X * x, p.Y * y, p.Z * z));

        /// <summary>Moves every vertex in place, keeping each vertex object (and its colour).</summary>
        protected void TransformVertices(Func<Point3D, Point3D> f)
        {
            foreach (var p in Vertices)
            {
                var q = f(p);
                p.X = q.X; p.Y = q.Y; p.Z = q.Z;
            }
        }

        public virtual void Regen(double chordalErr) { }
        public virtual void Compile(CompileParams data) { }
        protected virtual void Draw(DrawParams data) { }
        protected virtual void Render(RenderParams data) { }
        protected virtual void DrawEntity(RenderContextBase context, object myParams) { }
        protected virtual bool IsCrossing(FrustumParams data) => false;
        protected virtual bool IsCrossingScreenPolygon(ScreenPolygonParams data) => false;
    }

    public partial class Mesh
    {
        public Mesh(Mesh another) : this(another.Nature)
        {
            Vertices = another.Vertices.Select(p => new Point3D(p.X, p.Y, p.Z)).ToArray();
            Triangles = another.Triangles.Select(t => new IndexTriangle(t.V1, t.V2, t.V3)).ToArray();
            LayerName = another.LayerName;
            Color = another.Color;
            ColorMethod = another.ColorMethod;
            EdgeStyle = another.EdgeStyle;
        }

        public natureType MeshNature => Nature;
        public Vector3D[] Normals { get; set; } = new Vector3D[0];
        public normalAveragingType NormalAveragingMode { get; set; }

        /// <summary>The mesh of a closed outline moved along a vector: side quads and two planar caps.</summary>
        internal static Mesh Extrude(IList<IList<Point3D>> loops, Vector3D along, natureType nature)
        {
            var vertices = new List<Point3D>();
            var triangles = new List<IndexTriangle>();
            foreach (var loop in loops)
            {
                int n = loop.Count, b = vertices.Count;
                vertices.AddRange(loop.Select(p => new Point3D(p.X, p.Y, p.Z)));
                vertices.AddRange(loop.Select(p => p + along));
                for (int i = 0; i < n; i++)
                {
                    int j = (i + 1) % n;
                    triangles.Add(new IndexTriangle(b + i, b + j, b + n + j));
                    triangles.Add(new IndexTriangle(b + i, b + n + j, b + n + i));
                }
            }
            foreach (var cap in new[] { loops[0], loops[0].Select(p => p + along).ToList() })
            {
                var planar = CreatePlanar(cap);
                int b = vertices.Count;
                vertices.AddRange(planar.Vertices);
                triangles.AddRange(planar.Triangles.Select(t => new IndexTriangle(b + t.V1, b + t.V2, b + t.V3)));
            }
            return new Mesh(nature) { Vertices = vertices.ToArray(), Triangles = triangles.ToArray() };
        }
    }

    public partial class LinearPath : Entity
    {
        /// <summary>A polyline of plane coordinates placed on the plane.</summary>
        public LinearPath(Plane plane, IList<Point2D> points) : this(points.Select(p => plane.PointAt(p.X, p.Y)).ToList())
        {
        }
    }

    public partial class Line : Entity
    {
    }

    public class Circle : Entity, ICurve
    {
        private const int Sides = 32;

        public Circle(Plane plane, double radius)
        {
            Vertices = Enumerable.Range(0, Sides)
                .Select(i => plane.PointAt(radius * Math.Cos(2 * Math.PI * i / Sides), radius * Math.Sin(2 * Math.PI * i / Sides)))
                .ToArray();
        }

        public void Reverse() => Vertices = Enumerable.Reverse(Vertices).ToArray();

        public Mesh ExtrudeAsMesh(Vector3D amount, double tolerance, Mesh.natureType nature) =>
            Mesh.Extrude(new List<IList<Point3D>> { Vertices }, amount, nature);
    }

    public partial class HitTriangle
    {
        /// <summary>Where the query crossed the triangle.</summary>
        public Point3D IntersectionPoint { get; set; }
    }

    public class CompositeCurve : Entity, ICurve
    {
        public CompositeCurve(params ICurve[] curves)
        {
            Curves = curves.ToList();
            Vertices = curves.SelectMany(c => c.Vertices).ToArray();
        }

        public List<ICurve> Curves { get; }
    }

    /// <summary>A flat area bounded by closed curves; the first is the outer one.</summary>
    public class Region : Entity
    {
        public Region(IList<ICurve> contours)
        {
            ContourList = contours.ToList();
            Vertices = contours.SelectMany(c => c.Vertices).ToArray();
        }

        public List<ICurve> ContourList { get; }

        public static Region CreateRectangle(double x, double y, double width, double height) =>
            new Region(new List<ICurve> { new LinearPath(new List<Point3D> { new Point3D(x, y, 0), new Point3D(x + width, y, 0), new Point3D(x + width, y + height, 0), new Point3D(x, y + height, 0) }) });

        /// <summary>The region moved from the rail's first point to its last.</summary>
        public Mesh SweepAsMesh(ICurve rail, double tolerance, sweepMethodType method, Mesh.natureType nature)
        {
            var rv = rail.Vertices;
            var along = (rv[rv.Length - 1] - rv[0]).AsVector;
            var loops = ContourList.Select(c => (IList<Point3D>)c.Vertices.Distinct().ToList()).Where(l => l.Count >= 3).ToList();
            return Mesh.Extrude(loops, along, nature);
        }
    }

    public class Text : Entity
    {
        public enum alignmentType { BaselineLeft, MiddleLeft, MiddleCenter, TopLeft }

        public Text(double x, double y, string textString, double height)
        {
            Vertices = new[] { new Point3D(x, y, 0) };
            TextString = textString;
            Height = height;
        }

        public string TextString { get; set; }
        public double Height { get; set; }
        public alignmentType Alignment { get; set; }
    }

    public class BlockReference : Entity
    {
        public BlockReference(Point3D insertionPoint, string blockName, double rotation)
        {
            Vertices = new[] { insertionPoint };
            BlockName = blockName;
            Rotation = rotation;
        }

        public string BlockName { get; }
        public double Rotation { get; }
    }

    public partial class FastPointCloud
    {
        public FastPointCloud(float[] pointArray, float pointSize) : this(pointArray)
        {
            PointSize = pointSize;
        }

        public float PointSize { get; }
        public byte[] ColorArray { get; set; }

        public override Point3D[] Vertices
        {
            get => Enumerable.Range(0, PointArray.Length / 3).Select(i => new Point3D(PointArray[3 * i], PointArray[3 * i + 1], PointArray[3 * i + 2])).ToArray();
            set { }
        }
    }
}

namespace devDept.Eyeshot
{
    public partial class EntityList
    {
        public Point3D BoxMin => this.Count == 0 ? new Point3D() : new Point3D(this.Min(e => e.BoxMin.X), this.Min(e => e.BoxMin.Y), this.Min(e => e.BoxMin.Z));
        public Point3D BoxMax => this.Count == 0 ? new Point3D() : new Point3D(this.Max(e => e.BoxMax.X), this.Max(e => e.BoxMax.Y), this.Max(e => e.BoxMax.Z));
        public Size3D BoxSize => new Size3D(BoxMax.X - BoxMin.X, BoxMax.Y - BoxMin.Y, BoxMax.Z - BoxMin.Z);

        public void Regen() { }
        public void UpdateBoundingBox() { }
    }

    public class Block
    {
        public Block(string name) : this(name, new Point3D()) { }

        public Block(string name, Point3D basePoint)
        {
            Name = name;
            BasePoint = basePoint;
        }

        public string Name { get; }
        public Point3D BasePoint { get; }
        public EntityList Entities { get; } = new EntityList();
        public linearUnitsType Units { get; set; }
    }

    public class BlockKeyedCollection : List<Block>
    {
        public bool Remove(string name) => RemoveAll(b => b.Name == name) > 0;
        public Block this[string name] => this.FirstOrDefault(b => b.Name == name);
    }
}

namespace devDept.Geometry
{
    public enum linearUnitsType { Unitless, Millimeters, Centimeters, Meters, Kilometers, Inches, Feet, Miles }
}
