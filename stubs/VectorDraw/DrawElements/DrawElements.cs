// Stand-ins for VectorDraw's low-level drawing elements (VectorDraw.DrawElements: grHatch, grPLine,
// grPatternLine, grPatternLines): they keep their points and lines; drawing them does nothing.
// Own code written from the callers.
using System;
using VectorDraw.Generics;
using VectorDraw.Geometry;
using VectorDraw.Render;

namespace VectorDraw.DrawElements
{
    /// <summary>A polyline to draw.</summary>
    public partial class grPLine
    {
        public grPLine(gPoints points) { Points = points; }
        public gPoints Points { get; }
    }

    /// <summary>A filled area bounded by polylines.</summary>
    public partial class grHatch
    {
        public vdArray<grElement> Elements { get; } = new vdArray<grElement>();
        public void Draw(vdRender render) { }
    }

    /// <summary>One family of parallel pattern lines: angle, a point on the first line, the step to the next, and the dash lengths.</summary>
    public class grPatternLine
    {
        public grPatternLine(double angle, double x, double y, double dx, double dy, double[] dashes, bool dashesInDegrees)
        {
            Angle = angle;
            Origin = new gPoint(x, y);
            Offset = new gPoint(dx, dy);
            foreach (var d in dashes ?? new double[0]) Dashes.Add(d);
        }

        public double Angle { get; private set; }
        public gPoint Origin { get; private set; }
        public gPoint Offset { get; private set; }
        public DoubleArray Dashes { get; } = new DoubleArray();

        internal void Transform(Matrix m)
        {
            var dir = new Vector(Math.Cos(Angle), Math.Sin(Angle), 0);
            m.TransformVector(dir);
            double scale = dir.Length;
            Angle = Math.Atan2(dir.y, dir.x);
            Origin = m.Transform(Origin);
            var step = new Vector(Offset.x, Offset.y, 0);
            m.TransformVector(step);
            Offset = step;
            for (int i = 0; i < Dashes.Count; i++) Dashes[i] *= scale;
        }
    }

    public class grPatternLines : vdArray<grPatternLine> { }
}
