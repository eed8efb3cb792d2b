// Stand-in for VectorDraw's point lists (VectorDraw.Geometry: gPoints, Vertexes, gTriangles,
// DoubleArray, Int32Array). Own code written from the callers.
using System;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Generics;

namespace VectorDraw.Geometry
{
    public partial class gPoints : vdArray<gPoint>, ICloneable
    {
        public gPoints() { }
        public gPoints(IEnumerable<gPoint> points) : base(points) { }

        /// <summary>A deep copy: the points are copied too.</summary>
        public virtual object Clone() => new gPoints(items.Select(p => (gPoint)p.Clone()));

        public gPoints GetTransformCopy(Matrix mat) => new gPoints(items.Select(mat.Transform));

        public void Add(double x, double y, double z) => items.Add(new gPoint(x, y, z));
        public void AddRange(IEnumerable<gPoint> points) => items.AddRange(points);

        /// <summary>The length of the polyline through the points.</summary>
        public double Length()
        {
            double len = 0;
            for (int i = 1; i < items.Count; i++) len += items[i - 1].Distance3D(items[i]);
            return len;
        }

        /// <summary>Drops each point that lies on the straight line between its neighbours.</summary>
        public void RemoveInLinePoints()
        {
            for (int i = items.Count - 2; i >= 1; i--)
            {
                gPoint a = items[i - 1], b = items[i], c = items[i + 1];
                var ab = new Vector(a, b);
                var ac = new Vector(a, c);
                if (ab.Cross(ac).Length <= Globals.DefaultLengthEquality * Math.Max(1.0, ac.Length) && ab.Dot(ac) >= 0 && ab.Length <= ac.Length)
                    items.RemoveAt(i);
            }
        }
    }

    public partial class Vertexes : vdArray<Vertex>, ICloneable
    {
        public Vertexes() { }
        /// <summary>One vertex, without bulge unless the point is a Vertex, for each point.</summary>
        public Vertexes(IEnumerable<gPoint> points) : base(points.Select(p => new Vertex(p))) { }

        public object Clone() => new Vertexes(items.Select(v => (gPoint)v.Clone()));

        /// <summary>Adds the vertex, or a vertex without bulge at the point.</summary>
        public void Add(gPoint point) => items.Add(point as Vertex ?? new Vertex(point));
        public void Add(double x, double y, double z, double bulge) => items.Add(new Vertex(x, y, z, bulge));
        public void AddRange(IEnumerable<gPoint> points) => items.AddRange(points.Select(p => p as Vertex ?? new Vertex(p)));

        /// <summary>Repeats the first vertex at the end when the last one is not already there.</summary>
        public void makeClosed()
        {
            if (items.Count > 1 && !items[0].AreEqual(items[items.Count - 1])) Add(new Vertex(items[0]));
        }
    }

    public class gTriangle
    {
        public gTriangle(gPoint p1, gPoint p2, gPoint p3) { P1 = p1; P2 = p2; P3 = p3; }
        public gPoint P1 { get; }
        public gPoint P2 { get; }
        public gPoint P3 { get; }
    }

    public partial class gTriangles : vdArray<gTriangle> { }

    public class DoubleArray : vdArray<double> { }

    public class Int32Array : vdArray<int> { }
}
