/*
 * Line3D is a mutable value type for a segment between two 3D points (pt1 as StartPoint, pt2 as
 * EndPoint) that answers geometric queries about it. Most queries share one parametric scale in
 * which 0 is the start, 1 is the end and values outside that range lie beyond the ends:
 * Interpolate produces points on it, IsPointOnSegment and MapPointToLine project onto it,
 * Intersection reports crossings in it, and GetZ solves for it from XY. Overloads without a
 * tolerance fall back to the global Epsilon.Value, so changing that value changes their results.
 * Serialize and Deserialize write and read a version number followed by the two endpoints in that
 * order.
 */
using DALSARIO.Utilities.Interface;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
namespace DALSARIO.Geometry
{
    public struct Line3D : IMESSerialize,I1DGeometry
    {
        /// <summary>
        /// Default value of the struct, so both endpoints are default Point3D values.
        /// </summary>
        public static readonly Line3D Empty;

        /// <summary>
        /// The endpoints stay writable through the StartPoint and EndPoint setters and are changed
        /// in place by Deserialize.
        /// </summary>
        Point3D pt1;
        Point3D pt2;
        /// <summary>
        /// Used only by the static PendDistToLine, as the absolute threshold on D*G - E*E below
        /// which the two lines count as parallel.
        /// </summary>
        const double SmallNumber = 0.00000001d;

        public Line3D(Point3D Pt1, Point3D Pt2)
        {
            this.pt1 = Pt1;
            this.pt2 = Pt2;
        }

        public Line3D(double x1, double y1, double z1, double x2, double y2, double z2)
        {
            pt1 = new Point3D(x1, y1, z1);
            pt2 = new Point3D(x2, y2, z2);
        }

        /// <summary>
        /// Builds the segment from two XY points, each given its own Z value.
        /// </summary>
        public Line3D(PointD pt1, double z1, PointD pt2, double z2)
            : this(pt1.X, pt1.Y, z1, pt2.X, pt2.Y, z2)
        {
        }



        public bool IsLineOverlap(Line3D ln)
        {
            Point3D? pt1;
            Point3D? pt2;
            return IsLineOverlap(ln, out pt1, out pt2);
        }

        /// <summary>
        /// Collects each endpoint of either segment that lies on the other segment, then requires
        /// exactly two distinct points. For example, with (0,0,0)-(2,0,0) and (1,0,0)-(3,0,0), the
        /// points (1,0,0) and (2,0,0) qualify, so the result is true and those two points are
        /// returned. Segments that touch at a single shared endpoint collapse to one distinct point
        /// and return false.
        /// </summary>
        public bool IsLineOverlap(Line3D line, out Point3D? pt1, out Point3D? pt2)
        {
            var points = new System.Collections.Generic.List<Point3D>();
            double pos;
            if (IsPointOnSegment(line.StartPoint, out pos))
                points.Add(line.StartPoint);
            if (IsPointOnSegment(line.EndPoint, out pos))
                points.Add(line.EndPoint);
            if (line.IsPointOnSegment(this.StartPoint, out pos))
                points.Add(this.StartPoint);
            if (line.IsPointOnSegment(this.EndPoint, out pos))
                points.Add(this.EndPoint);
            // Removes repeats, such as an endpoint that both segments share or all four points of
            // two identical segments.
            var distinct = points.Distinct().ToList();

            if (distinct.Count == 2)
            {
                pt1 = distinct[0];
                pt2 = distinct[1];
                return true;
            }
            else
            {
                pt2 = pt1 = null;
                return false;
            }

        }

        public static bool Intersection(Line3D l1, Line3D l2)
        {
            double pos1 = 0.0;
            double pos2 = 0.0;
            return Intersection(l1, l2, out pos1, out pos2);
        }
        /// <summary>
        /// Each endpoint goes through the explicit Point3D to PointD conversion.
        /// </summary>
        public static explicit operator LineD(Line3D pt)
        {
            return new LineD((PointD)pt.StartPoint, (PointD)pt.EndPoint);
        }
        public static explicit operator Line3D(LineD l1)
        {
            return new Line3D((Point3D)l1.StartPoint, (Point3D)l1.EndPoint);
        }
        public static bool Intersection(Line3D l1, Line3D l2, IntersectionType intersectionType)
        {
            double pos1 = 0.0;
            double pos2 = 0.0;
            return Intersection(l1, l2, out pos1, out pos2, intersectionType);
        }

        /// <summary>
        /// The check Math.Abs(pos - 0.5) &lt;= 0.5 means 0 &lt;= pos &lt;= 1, so the crossing must
        /// lie within that segment including its ends. For example, pos 1.2 gives 0.7, which is
        /// rejected.
        /// </summary>
        public static bool Intersection(Line3D l1, Line3D l2, out double outpos1, out double outpos2, IntersectionType intersectionType)
        {
            var intersect = Intersection(l1, l2, out outpos1, out outpos2);
            if (!intersect) return false;
            else if (intersectionType == IntersectionType.Anywhere) return intersect;
            else if (intersectionType == IntersectionType.OnFirstLine) return Math.Abs(outpos1 - .5d) <= .5d;
            else if (intersectionType == IntersectionType.OnSecondLine) return Math.Abs(outpos2 - .5d) <= .5d;
            else if (intersectionType == IntersectionType.OnBoth) return Math.Abs(outpos1 - .5d) <= .5d && Math.Abs(outpos2 - .5d) <= .5d;
            else return true;
        }
        public static bool Intersection(Line3D l1, Line3D l2, out double outpos1, out double outpos2)
        {
            outpos1 = outpos2 = 0d;
            // Parallel here means normalised directions are equal. The reversed second line is
            // also tested, so opposite directions are treated as parallel too.
            if (l1.IsLineParallel(l2) || l1.IsLineParallel(l2.Reverse()))
                return false; //Parallel and collinear lines don't intersect
            // Solves l1.Start + p1*a = l2.Start + p2*b. Crossing both sides with b gives p1 (a x
            // b) = c x b, so p1 is the ratio of the norms. Its sign is flipped when a x b points
            // opposite to c x b.
            Point3D a = l1.Direction, b = l2.Direction, c = l2.StartPoint - l1.StartPoint;
            var p1 = (Point3D.Cross(c, b).Norm() / Point3D.Cross(a, b).Norm());
            if (Point3D.Cross(a, b) * p1 == Point3D.Cross(c, b) * -1.0)
                p1 *= -1;
            // p2 is the length of p1*a - c measured in units of b, made negative when b points
            // against that vector.
            var p2 = (((p1 * a) - c).Norm() / b.Norm());
            if (b * p2 == ((p1 * a) - c) * -1.0)
                p2 *= -1;
            outpos1 = p1;
            outpos2 = p2;
            return true;
        }
        /// <summary>
        /// Gets the vector between the two points of the line.
        /// </summary>
        public Point3D Direction
        {
            // Not normalised, so its norm equals Length.
            get { return pt2 - pt1; }
        }

        /// <summary>
        /// Gets/sets the end point of the line.
        /// </summary>
        public Point3D EndPoint
        {
            get { return pt2; }
            set { pt2 = value; }
        }

        /// <summary>
        /// Returns true if the Slope and offset are zero.
        /// </summary>
        [Browsable(false)]
        [Obsolete("Use a nullable variable instead")]
        public bool IsEmpty
        {
            get
            {
                // True only when both endpoints report IsEmpty.
                if (pt1.IsEmpty && pt2.IsEmpty)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Gets a value that indicates the length of this Line.
        /// </summary>
        public double Length
        {
            get { return XMath.Distance3D(pt1, pt2); }
        }

        /// <summary>
        /// Gets the midpoint of the line.
        /// </summary>
        public Point3D MidPoint
        {
            get { return pt1.MidPoint(pt2); }
        }

        /// <summary>
        /// Gets/sets the starting point of the line.
        /// </summary>
        public Point3D StartPoint
        {
            get { return pt1; }
            set { pt1 = value; }
        }

        /// <summary>
        /// The default tolerance scales with the segment, being 1% of the 3D length. The test
        /// itself runs on the XY projection from ConvertTo2D.
        /// </summary>
        public bool CanProjectToLine(PointD pt)
        {
            return CanProjectToLine(pt, 0.01 * Length);
        }

        public bool CanProjectToLine(PointD pt, double tol)
        {
            return ConvertTo2D().IsPointOnLine(pt, tol);
        }

        public double GetZUnBounded(PointD pt)
        {
            return GetZUnBounded(pt, DALSARIO.Geometry.Epsilon.Value);
        }

        public double GetZUnBounded(PointD pt, double tol)
        {
            double t;
            return GetZUnBounded(pt, tol, out t);
        }

        /// <summary>
        /// Treats the line as unbounded, so t is not clamped. A flat line (equal Z) has no slope to
        /// solve with, so it only checks that the point lies on the infinite line at that Z and
        /// otherwise throws. Otherwise t comes from Y, or from X when the Y values match. For
        /// example, with start (0,0,0), end (0,10,5) and pt (3,4), t is 0.4 and Z is 2. A line that
        /// is vertical in XY throws.
        /// </summary>
        public double GetZUnBounded(PointD pt, double tol, out double t)
        {
            t = 0;
            if (EndPoint.Z == StartPoint.Z)
            {
                if (IsPointOnLine2(new Point3D(pt.X, pt.Y, EndPoint.Z), tol, out t)) return EndPoint.Z;
                throw new InvalidOperationException("No  value for Z");
            }

            if (StartPoint.Y != EndPoint.Y)
            {
                t = (pt.Y - StartPoint.Y) / (EndPoint.Y - StartPoint.Y);
                return StartPoint.Z + t * (EndPoint.Z - StartPoint.Z);
            }
            else if (StartPoint.X != EndPoint.X)
            {
                t = (pt.X - StartPoint.X) / (EndPoint.X - StartPoint.X);
                return StartPoint.Z + t * (EndPoint.Z - StartPoint.Z);

            }
            throw new InvalidOperationException("No  value for Z");
        }


        /// <summary>
        /// Matches GetZUnBounded except in the flat case, where the point must lie on the segment
        /// (IsPointOnSegment) rather than on the infinite line. In the sloped case t is still not
        /// checked against 0 to 1.
        /// </summary>
        public double GetZ(PointD pt, double tol, out double t)
        {
            t = 0;
            if (EndPoint.Z == StartPoint.Z)
            {
                if (IsPointOnSegment(new Point3D(pt.X, pt.Y, EndPoint.Z), tol, out t)) return EndPoint.Z;
                throw new InvalidOperationException("No  value for Z");
            }

            if (StartPoint.Y != EndPoint.Y)
            {
                t = (pt.Y - StartPoint.Y) / (EndPoint.Y - StartPoint.Y);
                return StartPoint.Z + t * (EndPoint.Z - StartPoint.Z);
            }

            else if (StartPoint.X != EndPoint.X)
            {
                t = (pt.X - StartPoint.X) / (EndPoint.X - StartPoint.X);
                return StartPoint.Z + t * (EndPoint.Z - StartPoint.Z);

            }
            throw new InvalidOperationException("No  value for Z");


        }

        public double GetZ(PointD pt)
        {
            return GetZ(pt, DALSARIO.Geometry.Epsilon.Value);
        }

        public double GetZ(PointD pt, double tol)
        {
            double t = 0;
            return GetZ(pt, tol, out t);
        }





        public Line3D Reverse()
        {
            return new Line3D(EndPoint, StartPoint);
        }

        public bool IsPtWithinLine(Point3D pt)
        {
            double pos;
            return IsPtWithinLine(pt, out pos);
        }

        /// <summary>
        /// Uses a fixed 0.01 for the EpsilonObj position check, independent of Epsilon.Value, after
        /// the on-segment test with the global tolerance.
        /// </summary>
        public bool IsPtWithinLine(Point3D pt, out double pos)
        {
            var eps = new EpsilonObj(0.01);
            if (IsPointOnSegment(pt, out pos))
                if (eps.IsBetween(pos)) return true;
            return false;
        }

        /// <summary>
        /// Gets the point along the Line defined by the scalar provided.
        /// </summary>
        /// <param name="R">a distance along the line.</param>
        public Point3D Interpolate(double R)
        {
            // R = 0 gives pt1 and R = 1 gives pt2. For example, R = 0.5 gives the midpoint, and
            // values outside 0 to 1 extrapolate.
            return new Point3D(
                pt1.X + R * (pt2.X - pt1.X),
                pt1.Y + R * (pt2.Y - pt1.Y),
                pt1.Z + R * (pt2.Z - pt1.Z));
        }

        /// <summary>
        /// Gets the point along the Line defined by the scalar provided.
        /// </summary>
        /// <param name="length">a distance along the line.</param>
        public Point3D Interpolate_Abs(double length)
        {
            // Converts an absolute distance to a fraction. On a zero-length line the double
            // division gives NaN or infinity rather than an exception.
            return Interpolate(length / Length);
        }


        /// <summary>
        /// Returns true if the given line is parallel to this line.
        /// </summary>
        /// <param name="ln3D"></param>
        /// <returns></returns>
        public bool IsLineParallel(Line3D ln3D)
        {
            // Only lines pointing the same way match under Point3D.Equals, so a reversed copy of
            // this line returns false.
            var d = this.Direction;
            d = d.Normalize();
            if (d.Equals(ln3D.Direction.Normalize())) return true;
            return false;
        }

        public bool IsPointOnSegment(Point3D point)
        {
            double pos;
            return this.IsPointOnSegment(point, out pos);
        }

        public bool IsPointOnSegment(Point3D point3D, double tolAbsLength)
        {
            double pos;
            return IsPointOnSegment(point3D, tolAbsLength, out pos);
        }
        public bool IsPointOnSegment(Point3D point, out double pos)
        {
            return IsPointOnSegment(point, Epsilon.Value, out pos);
        }

        /// <summary>
        /// pos is the projection fraction t and is set even when the result is false. The point
        /// must be within tolAbsLength of its projection on the infinite line. The tolerance is
        /// then turned into a fraction to widen the 0 to 1 range: with Length 10 and tol 0.01, t is
        /// accepted in [-0.001, 1.001].
        /// </summary>
        public bool IsPointOnSegment(Point3D point, double tolAbsLength, out double pos)
        {
            var l2 = Math.Pow(Length, 2.0);
            var t = (Point3D.Dot(point - StartPoint, EndPoint - StartPoint) / l2);
            pos = t;

            // get tjhe projection on the infinite line
            var proj = pt1 + t * (pt2 - pt1);

            // check if it's close enough
            if (Point3D.Distance(proj, point) > tolAbsLength) return false;

            var tolFrac = tolAbsLength / Length;
            if (t > 1.0 + tolFrac || t < -tolFrac) return false;
            return true;
        }

        public bool IsPointOnLine2(Point3D PointD)
        {
            double pos = 0.0;
            return IsPointOnLine2(PointD, Epsilon.Value, out pos);
        }

        public bool IsPointOnLine2(Point3D point, double tol)
        {
            double pos = 0.0;
            return IsPointOnLine2(point, tol, out pos);
        }

        /// <summary>
        /// Passes when the perpendicular distance to the infinite line is strictly below Tol.
        /// PointPos is -1 on failure and 0 for a zero-length line. Otherwise it is the distance
        /// from the start divided by Length, made negative when the point lies before the start.
        /// For example, on (0,0,0)-(10,0,0), x = 15 gives 1.5 because it is farther from the start
        /// than Length and than the end, while x = -5 gives -0.5 because it is farther from the end
        /// than Length.
        /// </summary>
        public bool IsPointOnLine2(Point3D Point, double Tol, out double PointPos)
        {
            PointPos = -1;
            if (GetPerpLine(Point).Length < Tol)
            {
                double xdist, ydist;
                xdist = XMath.Distance3D(this.StartPoint, Point);
                ydist = XMath.Distance3D(this.EndPoint, Point);
                if (Length == 0)
                    PointPos = 0;
                else
                    if (xdist > Length && xdist > ydist)
                    PointPos = xdist / Length;
                else if (ydist > Length && ydist > xdist)
                    PointPos = -xdist / Length;
                else
                    PointPos = xdist / Length;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Projects Point(b) onto the Line(AB).
        /// </summary>
        /// <param name="Point"></param>
        /// <returns></returns>
        public Point3D MapPointToLine(Point3D Point)
        {
            double L = Length;
            // U is the dot product of (Point - pt1) with the direction, divided by Length squared,
            // which gives the projection's fraction along the line.
            double U = ((Point.X - pt1.X) * (pt2.X - pt1.X)) + ((Point.Y - pt1.Y) * (pt2.Y - pt1.Y)) + ((Point.Z - pt1.Z) * (pt2.Z - pt1.Z));
            U /= (L * L);
            return new Point3D(pt1.X + U * (pt2.X - pt1.X), pt1.Y + U * (pt2.Y - pt1.Y), pt1.Z + U * (pt2.Z - pt1.Z));
        }

        /// <summary>
        /// Line3D is a struct passed by value, so only the local copy is shifted and returned, and
        /// the caller's line is unchanged.
        /// </summary>
        public static Line3D operator +(Line3D line, Point3D translate)
        {
            line.StartPoint += translate;
            line.EndPoint += translate;
            return line;
        }

        public static Line3D operator -(Line3D line, Point3D translate)
        {
            line.StartPoint -= translate;
            line.EndPoint -= translate;
            return line;
        }
        /// <summary>
        /// Gets the perpendicular distance from this line (as an infinite line) to the specified point.
        /// </summary>
        /// <param name="pt"></param>
        public double PendDistToLine(Point3D pt)
        {
            // Projects pt onto the infinite line at fraction t and returns the distance to that
            // foot point. A zero-length line makes det zero.
            var v = pt - pt1;
            var l = pt2 - pt1;

            var normL = Point3D.Dot(v, l);

            var det = Point3D.Dot(l, l);
            var t = normL / det;

            var q = pt1 + l * t;

            var d = Point3D.Norm(pt - q);
            return d;
        }

        /// <summary>
        /// Gets the shortest distance from this line (as an infinite line) to the specified line.
        /// </summary>
        /// <param name="ln3D"></param>
        public double PendDistToLine(Line3D ln3D)
        {
            return PendDistToLine(this, ln3D);
        }

        /// <summary>
        /// Gets the shortest distance from the first line (as an infinite line) to the second line.
        /// </summary>
        /// <param name="line3D1">infinite line</param>
        /// <param name="line3D2">line to get distance for</param>
        public static double PendDistToLine(Line3D line3D1, Line3D line3D2)
        {
            // Finds the closest points of two infinite lines, line1.pt1 + s*u and line2.pt1 + r*v,
            // and returns the norm of the gap w + s*u - r*v. For example, u = (1,0,0) through the
            // origin and v = (0,0,1) through (0,1,0) give area 1, s = r = 0 and a distance of 1.
            var u = line3D1.pt2 - line3D1.pt1;
            var v = line3D2.pt2 - line3D2.pt1;
            var w = line3D1.pt1 - line3D2.pt1;

            var D = Point3D.Dot(u, u);
            var E = Point3D.Dot(u, v);
            var G = Point3D.Dot(v, v);
            var T = Point3D.Dot(u, w);
            var t = Point3D.Dot(v, w);

            var area = D * G - E * E;

            double s;// infinite line
            double r; // line to get distance for

            // When the lines are near parallel, s is fixed at 0 and r is taken from whichever of E
            // or G is larger, which avoids dividing by the near-zero area.
            if (area < SmallNumber)
            {
                s = 0.0;
                r = E > G ? T / E : t / G;
            }
            else
            {
                s = (E * t - G * T) / area;
                r = (D * t - E * T) / area;
            }

            var d = (w + (s * u) - (r * v));
            return Point3D.Norm(d);
        }

        /// <summary>
        /// Gets the unit vector w of the line.
        /// </summary>
        public Point3D UnitVector()
        {
            var w = pt2 - pt1;
            var length = Length;
            return new Point3D(
                w.X / length,
                w.Y / Length,
                w.Z / length);
        }
        /// <summary>
        /// Gets the perpendicular line from the specified point.
        /// </summary>
        /// <param name="Point"></param>
        public Line3D GetPerpLine(Point3D Point)
        {
            // The returned line runs from Point to its projection on the infinite line, so its
            // Length is the perpendicular distance that IsPointOnLine2 tests.
            double L = Length;
            double U = ((Point.X - pt1.X) * (pt2.X - pt1.X)) + ((Point.Y - pt1.Y) * (pt2.Y - pt1.Y)) + ((Point.Z - pt1.Z) * (pt2.Z - pt1.Z));
            U /= (L * L);
            Point3D InterPoint = new Point3D(pt1.X + U * (pt2.X - pt1.X), pt1.Y + U * (pt2.Y - pt1.Y), pt1.Z + U * (pt2.Z - pt1.Z));
            return new Line3D(Point, InterPoint);
        }

        /// <summary>
        /// Converts this Line3D into a Line2D (discarding Z)
        /// </summary>
        public LineD ConvertTo2D()
        {
            return new LineD(pt1.X, pt1.Y, pt2.X, pt2.Y);
        }

        public double PolarRad
        {
            get
            {
                // Heading of the XY projection, in radians within (-π, π].
                return Math.Atan2(this.pt2.Y - this.pt1.Y, this.pt2.X - this.pt1.X);
            }
        }
        public double ContraAzimuthalRad
        {
            get
            {
                // Elevation angle: the horizontal run is never negative, so the result lies within
                // [-π/2, π/2]. For example, a rise of 1 over a run of 1 gives π/4.
                var distXY = PointD.Distance(pt2.ToPointD(), pt1.ToPointD());
                return Math.Atan2(pt2.Z - pt1.Z, distXY);
            }
        }

        /// <summary>
        /// Returns degrees from 0 to 180. Direction matters, so reversing one line turns an angle a
        /// into 180 - a.
        /// </summary>
        public static double Angle(Line3D Line1, Line3D Line2)
        {
            // The vectors are already unit length. Normalising again keeps the dot product near
            // [-1, 1], and it is clamped to that range before Acos.
            double val = Math.Acos(Math.Max(-1.0, Math.Min(1.0, Point3D.Dot(Line1.UnitVector().Normalize(), Line2.UnitVector().Normalize()))));
            return XMath.Rad2Deg(val);
        }

        public void Serialize(BinaryWriter writer)
        {
            // Version tag 1 must come first, and Deserialize dispatches on it.
            writer.Write(1);
            pt1.Serialize(writer);
            pt2.Serialize(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            // Any version other than 1 throws. Because Line3D is a struct, calling this on a copy,
            // such as a readonly field, leaves the original unfilled.
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;
                default:
                    throw new Exception("Invalid Version : DALSARIO.Geometry.Line3D.Deserialize");

            }
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            // Reads in the same order Serialize writes: pt1, then pt2.
            pt1.Deserialize(reader);
            pt2.Deserialize(reader);
        }
    }
}
