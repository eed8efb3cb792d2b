/*
 * Represents a full circle as an Arc fixed to the sweep 0 to 2π, adding polygon conversion and the
 * I2DGeometry operations. The polygon-returning operations sample a circle into a PolygonD. The
 * Native variants and TranslateCircle return a new Circle and leave this one unchanged.
 */
using System;
using System.Collections.Generic;

namespace DALSARIO.Geometry
{
    public class Circle : Arc, I2DGeometry
    {
        /// <summary>
        /// Hides Arc.DefaultSegmentCount; Circle's GetSegment() reads this field, so ToPolygon
        /// gives 61 points by default.
        /// </summary>
        public static int DefaultSegmentCount = 60;
        public static Circle Create(double diameter)
        {
            return Create(0, 0, diameter);
        }

        public static Circle Create(double x, double y, double diameter)
        {
            return new Circle(x, y, diameter / 2);
        }

        public Circle(double x, double y, double radius) : this(new PointD(x, y), radius)
        {
        }

        public Circle(PointD centerPt, double radius) : base(0.0, Math.PI * 2, centerPt, radius)
        {
            CenterPoint = centerPt;
            Radius = radius;
        }

        public PolygonD ToPolygon()
        {
            return new PolygonD(GetSegment());
        }

        public override PointD[] GetSegment()
        {
            return GetSegment(DefaultSegmentCount);
        }

        /// <summary>
        /// Ignores RadStart and RadEnd and steps i·2π/segmentCount from angle 0; the final point at
        /// 2π repeats the first.
        /// </summary>
        public override PointD[] GetSegment(int segmentCount)
        {
            var pts = new PointD[segmentCount + 1];
            var dTheta = XMath.Radian_360 / segmentCount;
            for (var i = 0; i <= segmentCount; i++)
            {
                pts[i] = PointOnCircle(i * dTheta);
            }
            return pts;
        }

        public List<PointD> circleIntersection(Circle other)
        {
            return arcIntersection(other);
        }

        #region Equality

        /// <summary>
        /// Radii are compared after rounding to 2 decimals; Equals(Circle) and GetHashCode
        /// use the same rounded values, so equal circles hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Example: radii 1.004 and 0.996 both round to 1.00 and compare equal. Math.Round's
            // default rounds exact midpoints to the even digit.
            var other = obj as Circle;
            if (other == null) return false;

            if (!Equals(CenterPoint, other.CenterPoint)) return false;
            return Math.Round(Radius, 2) == Math.Round(other.Radius, 2);
        }

        public bool Equals(Circle other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.CenterPoint.Equals(CenterPoint) && Math.Round(other.Radius, 2) == Math.Round(Radius, 2);
        }

        public override int GetHashCode()
        {
            return (CenterPoint.GetHashCode() * 397) ^ Math.Round(Radius, 2).GetHashCode();
        }

        /// <summary>
        /// object.Equals handles nulls, then calls the Equals(object) override above.
        /// </summary>
        public static bool operator ==(Circle left, Circle right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Circle left, Circle right)
        {
            return !Equals(left, right);
        }
        #endregion

        #region I2DGeometry
        /// <summary>
        /// Builds the moved circle first, then samples it into a polygon.
        /// </summary>
        public PolygonD Translate(PointD point)
        {
            return ((Circle)TranslateNative(point)).ToPolygon();
        }

        public I2DGeometry TranslateNative(PointD point)
        {
            return new Circle(CenterPoint + point, Radius);
        }

        public double Diameter => 2 * Radius;

        public Circle TranslateCircle(PointD point)
        {
            return new Circle(CenterPoint + point, Radius);
        }

        public PolygonD Rotate(double angleR)
        {
            // No need
            return ToPolygon();
        }

        public PolygonD Pad(double thickness)
        {
            return ((Circle)PadNative(thickness)).ToPolygon();
        }

        /// <summary>
        /// Grows the radius by thickness; a negative thickness shrinks it.
        /// </summary>
        public I2DGeometry PadNative(double thickness)
        {
            return new Circle(CenterPoint, Radius + thickness);
        }

        /// <summary>
        /// With the default 60 segments the step is 6°, so vertices fall at 0°, 90°, 180° and 270°,
        /// and the polygon reaches the circle's extreme X and Y values.
        /// </summary>
        public RectangleD RectBound()
        {
            return ToPolygon().RectBound();
        }

        public double Area => XMath.AreaOfRadius(Radius);

        #endregion
    }
}
