/*
 * Models a circular arc in the plane by centre, radius and two angles in radians, where the arc
 * runs with increasing angle from RadStart to RadEnd and wraps past a full turn when RadStart is
 * larger. Factories build arcs from three points, or from two endpoints and a centre. Sampling,
 * the midpoint and membership all derive the sweep the same way, by adding 2π to the end when the
 * start exceeds it. Intersections are solved against the full circle first, and then only points
 * that IsPointOnArc accepts are kept, so every public intersection call depends on that tolerance
 * test.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Geometry
{
    public class Arc : I1DGeometry
	{
		/// <summary>
		/// Point count used by the parameterless GetSegment; because it is static and settable,
		/// changing it affects every Arc sampled that way.
		/// </summary>
		public static int DefaultSegmentCount = 10;

        public Arc(double radStart, double radEnd, double x, double y, double radius) : this(radStart, radEnd, new PointD(x, y), radius)
		{
        }

        public Arc(double radStart, double radEnd, PointD centerPt, double radius)
		{
			RadStart = radStart;
			RadEnd = radEnd;
			CenterPoint = centerPt;
			Radius = radius;
        }

		public Arc(Arc arc) : this(arc.RadStart, arc.RadEnd, arc.CenterPoint, arc.Radius)
		{

		}

		/// <summary>
		/// Finds the centre where the perpendicular bisectors of chords pt1–pt2 and pt1–pt3 cross,
		/// each drawn from the chord midpoint to a point 100 units along the chord direction plus
		/// 90°. The arc always starts at pt1 and ends at pt3, so pt2 plays no part in choosing the
		/// direction.
		/// </summary>
		public static Arc CreateArc2(PointD pt1, PointD pt2, PointD pt3)
		{
			//find bisect line
			var angle1 = XMath.GetAngle(pt1, pt2) + XMath.Radian_90;
			var angle2 = XMath.GetAngle(pt1, pt3) + XMath.Radian_90;
			var midPt1 = XMath.MidPoint(pt1, pt2);
			var midPt2 = XMath.MidPoint(pt1, pt3);
			var extendedPt1 = XMath.PolarToXYRad(midPt1, 100, angle1);
			var extendedPt2 = XMath.PolarToXYRad(midPt2, 100, angle2);
			PointD vertex;
			double u, v;
			// When LineIntersect reports no crossing, as with parallel bisectors from collinear
			// points, the factory yields null instead of an arc.
			if (!XMath.LineIntersect(out vertex, midPt1, extendedPt1, midPt2, extendedPt2, out u, out v)) return null;

			var radStart = 0.0;
			var radEnd = 0.0;
			var r = vertex.Distance(pt1);
			//Find radstart
			radStart = XMath.GetAngle(vertex, pt1);
			//Find radEnd
			radEnd = XMath.GetAngle(vertex, pt3);

			return new Arc(radStart, radEnd, vertex, r);
        }

        /// <summary>
        /// Uses the same bisector construction as CreateArc2, but orders the ends so that the
        /// increasing-angle sweep passes through pt2. The 90° added to both angles cancels, so
        /// angle is the turn from direction pt1→pt2 to direction pt1→pt3, kept in [0, 2π).
        /// </summary>
        public static Arc CreateArc(PointD pt1, PointD pt2, PointD pt3)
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
            if (!XMath.LineIntersect(out vertex, midPt1, extendedPt1, midPt2, extendedPt2, out u, out v)) return null;

            var radStart = 0.0;
            var radEnd = 0.0;
            var r = vertex.Distance(pt1);
            // Example on the unit circle with pt1 (1,0) and pt3 (-1,0): with pt2 (0,1) the
            // directions are 135° and 180°, the turn is 45°, and the sweep runs 0→π through pt2;
            // with pt2 (0,-1) the turn is 315°, so the ends swap and the sweep π→2π passes (0,-1).
            if (angle > XMath.Radian_180)
            {
                radStart = XMath.GetAngle(vertex, pt3);
                radEnd = XMath.GetAngle(vertex, pt1);
            }
            else
            {
                radStart = XMath.GetAngle(vertex, pt1);
                radEnd = XMath.GetAngle(vertex, pt3);
            }

            return new Arc(radStart, radEnd, vertex, r);
        }

        /// <summary>
        /// The radius comes from 'from' alone, so 'to' contributes only its direction. A clockwise
        /// request is stored as the reversed counterclockwise sweep to→from, which covers the same
        /// points.
        /// </summary>
        public static Arc CreateArc(PointD from, PointD to, PointD center, bool clockwise)
		{
			var radius = from.Distance(center);
			var radFrom = GetRadian(center, from);
			var radTo = GetRadian(center, to);
			if (!clockwise) return new Arc(radFrom, radTo, center, radius);
			else return new Arc(radTo, radFrom, center, radius);
		}

		public double RadStart { get; set; }
		public double RadEnd { get; set; }
		public PointD CenterPoint { get; set; }
		public double Radius { get; set; }

		public PointD MidPoint
		{
			get
			{
				// C# % keeps the sign of the dividend, so negative angles stay negative here.
				// Example: RadStart 3π/2 and RadEnd π/2 give end 5π/2 after the wrap, theta 2π,
				// and so the midpoint lies at angle 0.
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

		public PointD EndPoint => PointOnCircle(RadEnd);
		public PointD StartPoint => PointOnCircle(RadStart);

		/// <summary>
		/// Exchanging the angles flips which part of the circle is covered, because the sweep
		/// always runs upward from RadStart: 0..π/2 becomes π/2 to 2π, a sweep of 3π/2.
		/// </summary>
		public void Swap()
		{
			var tmpRad = RadStart;
			var radEnd = RadEnd;
			Utilities.Generics.GenericsOperation.Swap(ref tmpRad, ref radEnd);
			RadStart = tmpRad;
			RadEnd = radEnd;
		}

        public virtual PointD[] GetSegment()
		{
			return GetSegment(DefaultSegmentCount);
		}

		/// <summary>
		/// Assume it have been clipped by X segment
		/// </summary>
		/// <param name="segmentCount"></param>
		/// <returns></returns>
		public virtual PointD[] GetSegment(int segmentCount)
		{
			var pts = new PointD[segmentCount + 1];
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

		public bool IsPointOnArc(PointD p)
		{
			return IsPointOnArc(p, Epsilon.Value);
		}

		/// <summary>
		/// Rejects points whose distance from the centre differs from Radius by more than tol, then
		/// checks the Atan2 direction, which lies in (-π, π], against the unwrapped range. The raw
		/// test is strict; the second adds 2π so negative directions can match a range that
		/// wrapped, e.g. 3π/2..5π/2 accepts direction 0 as 2π.
		/// </summary>
		public bool IsPointOnArc(PointD pt, double tol)
		{
			var l = new LineD(CenterPoint, pt);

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
		/// XMath.XYToPolar gives the direction of the offset from the centre in degrees, and
		/// Deg2Rad turns it into the radians the arc stores.
		/// </summary>
		public static double GetRadian(PointD centerPt, PointD circlePt)
		{
			double angle;
			XMath.XYToPolar(circlePt - centerPt, out angle);
			return XMath.Deg2Rad(angle);
		}

		/// <summary>
		/// Keeps crossings whose line parameter is in [0, 1] and that pass IsPointOnArc at the
		/// default Epsilon tolerance. The two Find variants below keep the parameter as the key;
		/// the full-line variant drops the [0, 1] limit.
		/// </summary>
		public List<PointD> LineSegmentIntersection(LineD l)
		{
			return fullCircleLineSegmentIntersectionPoints(l).Where(p => IsPointOnArc(p)).ToList();
		}

		public List<KeyValuePair<double, PointD>> FindIntersectionPoint_Segment(LineD l)
		{
			return fullCircleLineSegmentIntersect(l).Where(p => IsPointOnArc(p.Value)).ToList();
		}

		public List<KeyValuePair<double, PointD>> FindInterSectionPoint_FullLine(LineD l)
		{
			return fullCircleLineIntersect(l).Where(p => IsPointOnArc(p.Value)).ToList();
		}

		/// <summary>
		/// Circle–circle points are checked against both arcs, so a point must lie within this
		/// sweep and within the other's. Coincident equal circles throw from circleCircleIntersect.
		/// </summary>
		public List<PointD> arcIntersection(Arc other)
		{
			return circleCircleIntersect(other.CenterPoint, other.Radius).Where(p => this.IsPointOnArc(p) && other.IsPointOnArc(p)).ToList();
		}

		public PointD PointOnCircle(double thetaRad)
		{
			return CenterPoint + new PointD(Math.Cos(thetaRad), Math.Sin(thetaRad)) * Radius;
		}

		/// <summary>
		/// Substitutes StartPoint + u·(EndPoint − StartPoint) into the circle equation, giving a·u²
		/// + b·u + c = 0, and pairs each root u with its point. Example: unit circle at the origin
		/// and line (-2,0)→(2,0) give a 16, b −16, c 3 and discriminant 64, so u 0.75 at (1,0) and
		/// u 0.25 at (-1,0).
		/// </summary>
		private List<KeyValuePair<double, PointD>> fullCircleLineIntersect(LineD l1)
		{
			//l1
			var deltaX = l1.EndPoint.X - l1.StartPoint.X;
			var deltaY = l1.EndPoint.Y - l1.StartPoint.Y;
			//equation constants
			var a = Math.Pow(deltaX, 2) + Math.Pow(deltaY, 2);
            var b = 2 * (l1.StartPoint.X - CenterPoint.X) * deltaX + 2 * (l1.StartPoint.Y - CenterPoint.Y) * deltaY;
            var c = Math.Pow((l1.StartPoint.X - CenterPoint.X), 2) + Math.Pow((l1.StartPoint.Y - CenterPoint.Y), 2) - Math.Pow(Radius, 2);
            var det = Math.Pow(b, 2) - 4 * a * c;
			// Only an exactly zero discriminant takes the single-point tangent branch.
			if (det < 0) return new List<KeyValuePair<double, PointD>>();
			else if (det == 0)
			{
				var u = 0 - b / (2 * a);
                return new List<KeyValuePair<double, PointD>> { new KeyValuePair<double, PointD>(u, l1.Interpolate(u)) };
			}
			else
			{
				var u1 = (0 - b + Math.Sqrt(det)) / (2 * a);
				var u2 = (0 - b - Math.Sqrt(det)) / (2 * a);
                return new List<KeyValuePair<double, PointD>> { new KeyValuePair<double, PointD>(u1, l1.Interpolate(u1)), new KeyValuePair<double, PointD>(u2, l1.Interpolate(u2)) };
            }
		}

		private List<KeyValuePair<double, PointD>> fullCircleLineSegmentIntersect(LineD l1)
		{
			var intersectPtDic = fullCircleLineIntersect(l1);
			// Parameters 0 and 1 are the line's ends, so this keeps crossings on the segment
			// itself, endpoints included.
			var segmentIntersectPt = intersectPtDic.Where(keyValue => keyValue.Key <= 1 && keyValue.Key >= 0);
			return segmentIntersectPt.ToList();
		}
		private List<PointD> fullCircleLineSegmentIntersectionPoints(LineD line)
        {
			return new List<PointD>( fullCircleLineSegmentIntersect(line).Select(pair => pair.Value));
        }
		private List<PointD> circleCircleIntersect(PointD otherPt, double otherRadius)
		{
            // Coincident circles with equal radii have no finite set of crossings, so they throw
            // ArgumentException.
            if (CenterPoint == otherPt && Epsilon.IsValueZero(Radius - otherRadius)) throw new ArgumentException("Cannot intersect identical circles");
            var distance = otherPt.Distance(CenterPoint);
            var retPt = new List<PointD>();
            if (distance > Radius + otherRadius) return retPt;
            var l = new LineD(CenterPoint, otherPt);
            // d runs from this centre along the centre line to the foot of the common chord, and h
            // is half the chord. Example: radii 5 and 5 with centres (0,0) and (8,0) give d 4,
            // foot (4,0), h 3, and points (4,-3) and (4,3).
            var d = (Radius * Radius - otherRadius * otherRadius + distance * distance) / (2 * distance);
            var pt = l.Interpolate(d / distance);
            var h = Math.Sqrt(Radius * Radius - d * d);
            // An h near zero means the circles touch, so only the foot point is returned.
            if (Epsilon.IsValueZero(h))
            {
                retPt.Add(pt);
            }
            else
            {
                retPt.Add(new PointD(pt.X + h * (otherPt.Y - CenterPoint.Y) / distance, pt.Y - h * (otherPt.X - CenterPoint.X) / distance));
                retPt.Add(new PointD(pt.X - h * (otherPt.Y - CenterPoint.Y) / distance, pt.Y + h * (otherPt.X - CenterPoint.X) / distance));
            }
            return retPt;
        }

		public override bool Equals(object obj)
		{
			// Any Arc, subclasses included, goes to the typed comparison; other types fall back to
			// object's reference equality.
			if(obj is Arc otherArc) return Equals(otherArc);

			return base.Equals(obj);
		}

		public bool Equals(Arc other)
		{
			// `other == null` goes through operator ==, which calls object.Equals(other, null).
			// That call returns false for a non-null other without coming back here, so there is
			// no recursion.
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;
			// Equality compares end points and centre, not stored angles, so angles that differ by
			// 2pi compare equal. The hash uses the same three points.
			if (StartPoint != other.StartPoint) return false;
			if (EndPoint != other.EndPoint) return false;
			
			return CenterPoint == other.CenterPoint;
		}


		/// <summary>
		/// Hashes the same three points that Equals compares, so equal arcs hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			var hashCode = CenterPoint.GetHashCode();
			hashCode = (hashCode * 397) ^ StartPoint.GetHashCode();
			hashCode = (hashCode * 397) ^ EndPoint.GetHashCode();
			return hashCode;
		}
		/// <summary>
		/// object.Equals handles nulls and identical references, then calls the virtual
		/// Equals(object), so a Circle on the left is compared by Circle's rules.
		/// </summary>
		public static bool operator ==(Arc left, Arc right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(Arc left, Arc right)
		{
			return !Equals(left, right);
		}
	}
}
