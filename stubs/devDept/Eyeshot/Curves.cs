// Stand-in for devDept Eyeshot's curve entities (devDept.Eyeshot.Entities.ICurve, LinearPath,
// Line): polylines that keep their points and measure themselves. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

namespace devDept.Eyeshot.Entities
{
    public interface ICurve
    {
        /// <summary>
        /// The curve's vertices, in order.
        /// </summary>
        Point3D[] Vertices { get; }
    }

    public partial class LinearPath : ICurve
    {
        public LinearPath(IList<Point3D> points)
        {
            Vertices = points.ToArray();
        }

        public override Point3D[] Vertices { get; set; }
    }

    public partial class Line : ICurve
    {
        public Line(Point3D start, Point3D end)
        {
            Vertices = new[] { start, end };
        }

        public override Point3D[] Vertices { get; set; }

        public double Length()
        {
            double dx = Vertices[1].X - Vertices[0].X, dy = Vertices[1].Y - Vertices[0].Y, dz = Vertices[1].Z - Vertices[0].Z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>
        /// Points every `length` from the start, ending with the end point.
        /// </summary>
        public Point3D[] GetPointsByLength(double length)
        {
            var total = Length();
            var points = new List<Point3D>();
            var segment = new Segment3D(Vertices[0], Vertices[1]);
            for (double s = 0; s < total - 1e-9 * Math.Max(total, 1) && length > 0; s += length)
            {
                points.Add(segment.At(s / total));
            }
            points.Add(Vertices[1]);
            return points.ToArray();
        }
    }
}
