// Stand-in for VectorDraw's bounding box (VectorDraw.Geometry.Box): an axis-aligned 3D box grown
// from the points it is given. Own code written from the callers.
using System;

namespace VectorDraw.Geometry
{
    public partial class Box : ICloneable
    {
        private gPoint min;
        private gPoint max;

        /// <summary>An empty box: it holds no point until one is added.</summary>
        public Box() { }
        /// <summary>The box that holds both corners.</summary>
        public Box(gPoint corner1, gPoint corner2) { AddPoint(corner1); AddPoint(corner2); }
        public Box(Box other) { AddBox(other); }

        public bool IsEmpty => min == null;

        public gPoint Min => IsEmpty ? new gPoint() : new gPoint(min);
        public gPoint Max => IsEmpty ? new gPoint() : new gPoint(max);
        public double Left => IsEmpty ? 0 : min.x;
        public double Bottom => IsEmpty ? 0 : min.y;
        public double ZMin => IsEmpty ? 0 : min.z;
        public double Right => IsEmpty ? 0 : max.x;
        public double Top => IsEmpty ? 0 : max.y;
        public double ZMax => IsEmpty ? 0 : max.z;
        public double Width => Right - Left;
        public double Height => Top - Bottom;
        public gPoint MidPoint => IsEmpty ? new gPoint() : (min + max) / 2.0;

        public object Clone() => new Box(this);

        public void AddPoint(gPoint pt)
        {
            if (pt == null) return;
            if (IsEmpty)
            {
                min = new gPoint(pt);
                max = new gPoint(pt);
                return;
            }
            min = new gPoint(Math.Min(min.x, pt.x), Math.Min(min.y, pt.y), Math.Min(min.z, pt.z));
            max = new gPoint(Math.Max(max.x, pt.x), Math.Max(max.y, pt.y), Math.Max(max.z, pt.z));
        }

        public void AddPoints(gPoints pts)
        {
            if (pts == null) return;
            foreach (var p in pts) AddPoint(p);
        }

        public void AddBox(Box box)
        {
            if (box == null || box.IsEmpty) return;
            AddPoint(box.min);
            AddPoint(box.max);
        }

        /// <summary>Grows the box by width on every side in x and y.</summary>
        public void AddWidth(double width)
        {
            if (IsEmpty) return;
            min = new gPoint(min.x - width, min.y - width, min.z);
            max = new gPoint(max.x + width, max.y + width, max.z);
        }

        /// <summary>Becomes the box of its eight corners transformed by mat.</summary>
        public void TransformBy(Matrix mat)
        {
            if (IsEmpty) return;
            gPoint lo = min, hi = max;
            min = max = null;
            for (int i = 0; i < 8; i++)
                AddPoint(mat.Transform(new gPoint((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z)));
        }

        /// <summary>True when the segment p1-p2 touches the box in plan (x, y).</summary>
        public bool CheckLineBox(gPoint p1, gPoint p2)
        {
            if (IsEmpty) return false;
            // Clips the segment's parameter range against the four sides (Liang-Barsky).
            double t0 = 0, t1 = 1, dx = p2.x - p1.x, dy = p2.y - p1.y;
            double[] p = { -dx, dx, -dy, dy };
            double[] q = { p1.x - Left, Right - p1.x, p1.y - Bottom, Top - p1.y };
            for (int i = 0; i < 4; i++)
            {
                if (p[i] == 0)
                {
                    if (q[i] < 0) return false;
                    continue;
                }
                double t = q[i] / p[i];
                if (p[i] < 0) t0 = Math.Max(t0, t); else t1 = Math.Min(t1, t);
                if (t0 > t1) return false;
            }
            return true;
        }
    }
}
