// Stand-in for VectorDraw's curve base (VectorDraw.Professional.vdFigures.vdCurve): each curve gives
// the points that trace it, and lengths, areas and points along it are measured on those points.
// A curve's parameter is its distance from the start. Trimming, extending, breaking and offsetting
// are CAD editing operations that this stand-in does not do. Own code written from the callers.
using System;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdPrimaries;

namespace VectorDraw.Professional.vdFigures
{
    public abstract class vdCurve : vdFigure
    {
        /// <summary>Segments used to trace a full circle.</summary>
        internal const int CircleSegments = 64;

        public Vector ExtrusionVector { get; set; } = new Vector(0, 0, 1);
        public double Thickness { get; set; }

        /// <summary>The points that trace the curve from start to end (closed curves repeat the start).</summary>
        internal gPoints GetCurvePoints() => GetCurvePoints(CircleSegments);

        /// <summary>As above, with arcs traced by segmentsPerCircle segments for a full turn.</summary>
        internal abstract gPoints GetCurvePoints(int segmentsPerCircle);

        /// <summary>Points along the curve; count sets how finely arcs are traced (segments for a full turn).</summary>
        public gPoints GetSamplePoints(int count = 0, double maxLength = 0) => GetCurvePoints(count > 0 ? count : CircleSegments);

        internal override gPoints GetBoundaryPoints() => GetCurvePoints();

        public double Length()
        {
            var pts = GetCurvePoints();
            double len = 0;
            for (int i = 1; i < pts.Count; i++) len += pts[i - 1].Distance3D(pts[i]);
            return len;
        }

        /// <summary>The enclosed area in plan (the curve is taken as closed).</summary>
        public double Area()
        {
            var pts = GetCurvePoints();
            double sum = 0;
            for (int i = 0; i < pts.Count; i++)
            {
                var a = pts[i];
                var b = pts[(i + 1) % pts.Count];
                sum += a.x * b.y - b.x * a.y;
            }
            return Math.Abs(sum) / 2.0;
        }

        public gPoint getStartPoint() { var pts = GetCurvePoints(); return pts.Count == 0 ? null : new gPoint(pts[0]); }
        public gPoint getEndPoint() { var pts = GetCurvePoints(); return pts.Count == 0 ? null : new gPoint(pts[pts.Count - 1]); }
        public double getStartParam() => 0.0;
        public double getEndParam() => Length();
        public double getFirstOffsetParam() => 0.0;
        public bool IsParamValid(double param) => param >= 0 && param <= Length();
        public double getDistAtParam(double param) => param;
        public double getParamAtDist(double dist) => dist;
        public gPoint getPointAtParam(double param) => getPointAtDist(param);

        /// <summary>The point at a distance along the curve; null past either end.</summary>
        public gPoint getPointAtDist(double dist)
        {
            var pts = GetCurvePoints();
            if (pts.Count == 0 || dist < 0) return null;
            if (pts.Count == 1) return dist == 0 ? new gPoint(pts[0]) : null;
            double walked = 0;
            for (int i = 1; i < pts.Count; i++)
            {
                double seg = pts[i - 1].Distance3D(pts[i]);
                if (walked + seg >= dist)
                {
                    double t = seg == 0 ? 0 : (dist - walked) / seg;
                    return pts[i - 1] + (pts[i] - pts[i - 1]) * t;
                }
                walked += seg;
            }
            return Globals.AreEqualLength(walked, dist) ? new gPoint(pts[pts.Count - 1]) : null;
        }

        /// <summary>The point of the curve closest to pt, with its distance along the curve.</summary>
        private gPoint Closest(gPoint pt, out double along)
        {
            var pts = GetCurvePoints();
            along = 0;
            if (pts.Count == 0) return null;
            gPoint best = new gPoint(pts[0]);
            double bestDist = pt.Distance3D(best), walked = 0;
            for (int i = 1; i < pts.Count; i++)
            {
                var a = pts[i - 1];
                var d = pts[i] - a;
                double len2 = d.x * d.x + d.y * d.y + d.z * d.z;
                double t = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((pt.x - a.x) * d.x + (pt.y - a.y) * d.y + (pt.z - a.z) * d.z) / len2));
                var candidate = a + d * t;
                double dist = pt.Distance3D(candidate);
                if (dist < bestDist)
                {
                    bestDist = dist;
                    best = candidate;
                    along = walked + Math.Sqrt(len2) * t;
                }
                walked += Math.Sqrt(len2);
            }
            return best;
        }

        public gPoint getClosestPointTo(gPoint pt) => Closest(pt, out _);
        public double getDistAtPoint(gPoint pt) { Closest(pt, out double along); return along; }
        public double getParamAtPoint(gPoint pt) => getDistAtPoint(pt);

        public bool PointOnCurve(gPoint pt, bool IsInECS)
        {
            var closest = Closest(pt, out _);
            return closest != null && closest.Distance3D(pt) <= Globals.DefaultLengthEquality * 1e4;
        }

        /// <summary>The points that split the curve into numSegments equal parts (ends left out).</summary>
        public gPoints Divide(int numSegments)
        {
            var res = new gPoints();
            if (numSegments < 1) return res;
            double len = Length();
            for (int i = 1; i < numSegments; i++) res.Add(getPointAtDist(len * i / numSegments));
            return res;
        }

        /// <summary>The points every len along the curve.</summary>
        public gPoints Measure(double len)
        {
            var res = new gPoints();
            if (len <= 0) return res;
            double total = Length();
            for (double d = len; d < total; d += len) res.Add(getPointAtDist(d));
            return res;
        }

        /// <summary>Positive when pt lies left of the curve near it in plan, negative when right.</summary>
        public double TestOffsetSide(gPoint pt)
        {
            var pts = GetCurvePoints();
            Closest(pt, out double along);
            double walked = 0;
            for (int i = 1; i < pts.Count; i++)
            {
                double seg = pts[i - 1].Distance3D(pts[i]);
                if (walked + seg >= along || i == pts.Count - 1)
                {
                    var a = pts[i - 1];
                    var b = pts[i];
                    return (b.x - a.x) * (pt.y - a.y) - (b.y - a.y) * (pt.x - a.x);
                }
                walked += seg;
            }
            return 0;
        }

        /// <summary>Not done by the stand-in: nothing is broken off.</summary>
        public bool Break(gPoint p1, gPoint p2, out vdFigure fig) { fig = null; return false; }
        /// <summary>Not done by the stand-in: the curve is left as it is.</summary>
        public bool Extend(vdSelection entities, gPoint p1) => false;
        /// <summary>Not done by the stand-in: the curve is left as it is.</summary>
        public bool Trim(vdSelection selection, gPoint pt, out vdCurve newEntity) { newEntity = null; return false; }
        /// <summary>Not done by the stand-in: no offset curves.</summary>
        public vdCurves getOffsetCurve(double offsetDist) => new vdCurves();
        /// <summary>Not done by the stand-in: no mesh.</summary>
        public vdPolyface ToMesh(int res) => null;

        public override void Transformby(Matrix mat)
        {
            mat.TransformVector(ExtrusionVector);
            base.Transformby(mat);
        }

        /// <summary>The points of an arc around center from one angle to another (counter-clockwise).</summary>
        internal static gPoints ArcPoints(gPoint center, double rx, double ry, double rotation, double startAngle, double endAngle, int segmentsPerCircle)
        {
            var res = new gPoints();
            double sweep = endAngle - startAngle;
            while (sweep <= 0) sweep += 2 * Math.PI;
            int n = Math.Max(1, (int)Math.Ceiling(segmentsPerCircle * sweep / (2 * Math.PI)));
            double cos = Math.Cos(rotation), sin = Math.Sin(rotation);
            for (int i = 0; i <= n; i++)
            {
                double a = startAngle + sweep * i / n;
                double x = rx * Math.Cos(a), y = ry * Math.Sin(a);
                res.Add(new gPoint(center.x + x * cos - y * sin, center.y + x * sin + y * cos, center.z));
            }
            return res;
        }
    }
}
