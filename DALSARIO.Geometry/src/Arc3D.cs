/*
 * Mirrors the planar arc in 3D: the circle lies in a plane parallel to XY at CenterPoint.Z, angles
 * in radians are measured in that plane, and the sweep runs with increasing angle from RadStart to
 * RadEnd. Construction, direction finding and the line quadratic use X and Y only, through PointD
 * casts or by leaving Z out, while generated points take the centre's Z. The radius checks in
 * IsPointOnArc and circleCircleIntersect use full 3D lengths, so a point above or below that plane
 * can fail the tolerance test.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Geometry
{
    public class Arc3D
	{
		/// <summary>
		/// Point count for the parameterless GetSegment, separate from Arc's counter.
		/// </summary>
		public static int DefaultSegmentCount = 10;
		public Arc3D(double radStart, double startZ, double radEnd, double endZ, double x, double y, double z, double radius) : this(radStart, startZ, radEnd, endZ, new Point3D(x, y, z), radius)
		{
		}

		public Arc3D(double radStart, double startZ, double radEnd, double endZ, Point3D centerPt, double radius)
		{
			RadStart = radStart;
			RadEnd = radEnd;
			CenterPoint = centerPt;
			Radius = radius;
		}

		/// <summary>
		/// Uses the same bisector method as the planar three-point factory, run on the PointD casts
		/// of the points. Ordering by the turn from direction pt1→pt2 to pt1→pt3 makes the
		/// increasing-angle sweep pass through pt2 in plan.
		/// </summary>
		public static Arc3D CreateArc(Point3D pt1, Point3D pt2, Point3D pt3)
		{
			//find bisect line
			var angle1 = XMath.GetAngle(pt1, pt2) + XMath.Radian_90;
			var angle2 = XMath.GetAngle(pt1, pt3) + XMath.Radian_90;
			var midPt1 = XMath.MidPoint(pt1, pt2);
			var midPt2 = XMath.MidPoint(pt1, pt3);
			var extendedPt1 = XMath.PolarToXYRad(midPt1, 100, angle1);
			var extendedPt2 = XMath.PolarToXYRad(midPt2, 100, angle2);
			var angle = angle2 - angle1;
			if (angle < 0)
			{
				angle = angle + XMath.Radian_360;
			}
			PointD vertex;
			double u, v;
			// Yields null when LineIntersect reports no crossing of the two bisectors, as for
			// points collinear in plan.
			if (!XMath.LineIntersect(out vertex, (PointD)midPt1, (PointD)extendedPt1, (PointD)midPt2, (PointD)extendedPt2, out u, out v)) return null;

			var radStart = 0.0;
			var radEnd = 0.0;
			var r = vertex.Distance((PointD)pt1);
			
            // A turn above π puts pt2 on the other side, so pt3 becomes the start. In both
            // branches the centre Z is the mean of pt1.Z and pt3.Z, and pt2.Z plays no part.
            if (angle > XMath.Radian_180)
            {
                radStart = XMath.GetAngle(vertex, (PointD)pt3);
                radEnd = XMath.GetAngle(vertex, (PointD)pt1);
                return new Arc3D(radStart, pt3.Z, radEnd, pt1.Z, new Point3D(vertex.X, vertex.Y, (pt3.Z + pt1.Z) / 2), r);
            }
            else
            {
                radStart = XMath.GetAngle(vertex, (PointD)pt1);
                radEnd = XMath.GetAngle(vertex, (PointD)pt3);
                return new Arc3D(radStart, pt1.Z, radEnd, pt3.Z, new Point3D(vertex.X, vertex.Y, (pt3.Z + pt1.Z) / 2), r);
            }
		}

        /// <summary>
        /// The radius is the 3D distance from 'from' to the centre, so any Z difference between
        /// them is included, while the angles come from the XY offsets. A clockwise request is
        /// stored as the reversed sweep.
        /// </summary>
        public static Arc3D CreateArc(Point3D from, Point3D to, Point3D center, bool clockwise)
        {
            var radius = from.Distance(center);
            var radFrom = Arc.GetRadian((PointD)center, (PointD)from);
            var radTo = Arc.GetRadian((PointD)center, (PointD)to);
            if (!clockwise) return new Arc3D(radFrom, from.Z, radTo, to.Z, center, radius);
            else return new Arc3D(radTo, to.Z, radFrom, from.Z, center, radius);
        }

        public double RadStart { get; set; }
		public double RadEnd { get; set; }
		public Point3D CenterPoint { get; set; }
		public double Radius { get; set; }

		public Point3D MidPoint
		{
			get
			{
				// Uses the same wrap as GetSegment: 3π/2 to π/2 becomes 3π/2 to 5π/2, and the
				// midpoint falls at 2π.
				var start = RadStart % (Math.PI * 2);
				var end = RadEnd % (Math.PI * 2);
				if (start > end)
				{
					end += Math.PI * 2;
				}
				var theta = (start + end) / 2;
				return PointOnCircle(theta);
			}
		}

		public Point3D EndPoint => PointOnCircle(RadEnd);
		public Point3D StartPoint => PointOnCircle(RadStart);

		/// <summary>
		/// Swapping the angles makes the upward sweep cover the complementary part of the circle.
		/// </summary>
		public void Swap()
		{
			var tmpRad = RadStart;
			var radEnd = RadEnd;
			Utilities.Generics.GenericsOperation.Swap(ref tmpRad, ref radEnd);
			RadStart = tmpRad;
			RadEnd = radEnd;
		}

		public virtual Point3D[] GetSegment()
		{
			return GetSegment(DefaultSegmentCount);
		}

		/// <summary>
		/// Assume it have been clipped by X segment
		/// </summary>
		/// <param name="segmentCount"></param>
		/// <returns></returns>
		public virtual Point3D[] GetSegment(int segmentCount)
		{
			var pts = new Point3D[segmentCount + 1];
			var start = RadStart % XMath.Radian_360;
			var end = RadEnd % XMath.Radian_360;
			if (start > end)
			{
				end += XMath.Radian_360;
			}
			var dTheta = (end - start) / segmentCount;
			var ptt = start;
			for (var i = 0; i <= segmentCount; i++)
			{
				pts[i] = PointOnCircle(ptt);
				ptt += dTheta;
			}

			return pts;
		}

		public bool IsPointOnArc(Point3D p)
		{
			return IsPointOnArc(p, Epsilon.Value);
		}

		/// <summary>
		/// The radius test uses the 3D length from the centre. The direction uses only X and Y of
		/// the unit vector, which gives the same Atan2 angle as the XY offset. The range checks
		/// match the planar arc: strict for the raw angle, inclusive after adding 2π.
		/// </summary>
		public bool IsPointOnArc(Point3D pt, double tol)
		{
			var l = new Line3D(CenterPoint, pt);

			if (Math.Abs(Radius - l.Length) > tol) return false;
			var u = l.UnitVector();
			var angle = Math.Atan2(u.Y, u.X);
			var radStart = RadStart;
			var radEnd = RadEnd;
			if (radStart > radEnd)
			{
				radEnd += Math.PI * 2;
			}

			if (angle > radStart && angle < radEnd) return true;
			var adjAngle = angle + Math.PI * 2;
			if (adjAngle >= radStart && adjAngle <= radEnd) return true;

			return false;
		}

		/// <summary>
		/// Direction of the XY offset, which XYToPolar gives in degrees, converted to radians.
		/// </summary>
		public static double GetRadian(Point3D centerPt, Point3D circlePt)
		{
			double angle;
			XMath.XYToPolar((PointD)circlePt - (PointD)centerPt, out angle);
			return XMath.Deg2Rad(angle);
		}

		/// <summary>
		/// Segment crossings with parameter in [0, 1], filtered by IsPointOnArc at the default
		/// tolerance.
		/// </summary>
		public List<Point3D> LineSegmentIntersection(Line3D l)
		{
			return fullCircleLineSegmentIntersectionPoints(l).Where(p => IsPointOnArc(p)).ToList();
		}

		public List<KeyValuePair<double, Point3D>> FindIntersectionPoint_Segment(Line3D l)
		{
			return fullCircleLineSegmentIntersect(l).Where(p => IsPointOnArc(p.Value)).ToList();
		}

		public List<KeyValuePair<double, Point3D>> FindInterSectionPoint_FullLine(Line3D l)
		{
			return fullCircleLineIntersect(l).Where(p => IsPointOnArc(p.Value)).ToList();
		}

		public List<Point3D> arcIntersection(Arc3D other)
		{
			return circleCircleIntersect(other.CenterPoint, other.Radius).Where(p => this.IsPointOnArc(p) && other.IsPointOnArc(p)).ToList();
		}

		/// <summary>
		/// The offset has zero Z, so every generated point keeps the centre's height.
		/// </summary>
		public Point3D PointOnCircle(double thetaRad)
		{
			return CenterPoint + new Point3D(Math.Cos(thetaRad), Math.Sin(thetaRad), 0) * Radius;
		}

		/// <summary>
		/// Only X and Y enter the quadratic, so this solves against the vertical cylinder over the
		/// circle. Interpolate returns points at the line's own Z, and the 3D radius test in
		/// IsPointOnArc then drops those too far above or below.
		/// </summary>
		private List<KeyValuePair<double, Point3D>> fullCircleLineIntersect(Line3D l1)
		{
			//l1
			var deltaX = l1.EndPoint.X - l1.StartPoint.X;
			var deltaY = l1.EndPoint.Y - l1.StartPoint.Y;
			//equation constants
			var a = Math.Pow(deltaX, 2) + Math.Pow(deltaY, 2);
            var b = 2 * (l1.StartPoint.X - CenterPoint.X) * deltaX + 2 * (l1.StartPoint.Y - CenterPoint.Y) * deltaY;
            var c = Math.Pow((l1.StartPoint.X - CenterPoint.X), 2) + Math.Pow((l1.StartPoint.Y - CenterPoint.Y), 2) - Math.Pow(Radius, 2);
            var det = Math.Pow(b, 2) - 4 * a * c;
			if (det < 0) return new List<KeyValuePair<double, Point3D>>();
			else if (det == 0)
			{
				var u = 0 - b / (2 * a);
                return new List<KeyValuePair<double, Point3D>> { new KeyValuePair<double, Point3D>(u, l1.Interpolate(u)) };
			}
			else
			{
				var u1 = (0 - b + Math.Sqrt(det)) / (2 * a);
				var u2 = (0 - b - Math.Sqrt(det)) / (2 * a);
                return new List<KeyValuePair<double, Point3D>> { new KeyValuePair<double, Point3D>(u1, l1.Interpolate(u1)), new KeyValuePair<double, Point3D>(u2, l1.Interpolate(u2)) };
            }
		}

		private List<KeyValuePair<double, Point3D>> fullCircleLineSegmentIntersect(Line3D l1)
		{
			var intersectPtDic = fullCircleLineIntersect(l1);
			var segmentIntersectPt = intersectPtDic.Where(keyValue => keyValue.Key <= 1 && keyValue.Key >= 0);
			return segmentIntersectPt.ToList();
		}
		private List<Point3D> fullCircleLineSegmentIntersectionPoints(Line3D line)
        {
			return new List<Point3D>( fullCircleLineSegmentIntersect(line).Select(pair => pair.Value));
        }
		/// <summary>
		/// The distance and chord foot use 3D positions, but the two offset points are built from
		/// X/Y differences and placed at this centre's Z.
		/// </summary>
		private List<Point3D> circleCircleIntersect(Point3D otherPt, double otherRadius)
		{
            if (CenterPoint == otherPt && Epsilon.IsValueZero(Radius - otherRadius)) throw new ArgumentException("Cannot intersect identical circles");
            var distance = otherPt.Distance(CenterPoint);
            var retPt = new List<Point3D>();
            if (distance > Radius + otherRadius) return retPt;
            var l = new Line3D(CenterPoint, otherPt);
            var d = (Radius * Radius - otherRadius * otherRadius + distance * distance) / (2 * distance);
            var pt = l.Interpolate(d / distance);
            var h = Math.Sqrt(Radius * Radius - d * d);
            if (Epsilon.IsValueZero(h))
            {
                retPt.Add(pt);
            }
            else
            {
                retPt.Add(new Point3D(pt.X + h * (otherPt.Y - CenterPoint.Y) / distance, pt.Y - h * (otherPt.X - CenterPoint.X) / distance, CenterPoint.Z));
                retPt.Add(new Point3D(pt.X - h * (otherPt.Y - CenterPoint.Y) / distance, pt.Y + h * (otherPt.X - CenterPoint.X) / distance, CenterPoint.Z));
            }
            return retPt;
        }

		/// <summary>
		/// Falls back to object's reference equality. Because == and != go through object.Equals,
		/// they compare references, while Equals(Arc3D) compares points.
		/// </summary>
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		public bool Equals(Arc3D other)
		{
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;
			if (StartPoint != other.StartPoint) return false;
			if (EndPoint != other.EndPoint) return false;
			
			return CenterPoint == other.CenterPoint;
		}


		/// <summary>
		/// Mixes the object's identity hash with the two stored angles.
		/// </summary>
		public override int GetHashCode()
		{
			var hashCode = base.GetHashCode();
			hashCode = (hashCode * 397) ^ RadStart.GetHashCode();
			hashCode = (hashCode * 397) ^ RadEnd.GetHashCode();
			return hashCode;
		}
		public static bool operator ==(Arc3D left, Arc3D right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(Arc3D left, Arc3D right)
		{
			return !Equals(left, right);
		}
	}
}
