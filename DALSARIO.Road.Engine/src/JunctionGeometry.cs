/*
 * Builds the 3D corner points for a road junction from an intersection item. For a curve
 * intersection, it samples the fillet arc from the minor-road tangent point to the major-road
 * tangent point. Each sample's height is interpolated from the triangle formed by the major point,
 * the intersection point and the minor point. The points are then scaled by the XY and Z factors.
 * Any other intersection yields only its intersection point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Road.Engine.EntityEngines.Junctions;

namespace DALSARIO.Road.Engine
{
    //========================================================================
    // 描述：转角XYZ几何体的生成类
    //========================================================================
    public class JunctionGeometry
    {
        private readonly IntersectionItem _intersection;

        private readonly bool _rightSide;

        /// <summary>
        /// Three segments give four sampled points, because the loop includes both ends.
        /// </summary>
        private const double ArcSegmentNumber = 3;

        private double FactorXY { get; }

        private double FactorZ { get; }

        public JunctionGeometry(IntersectionItem intersection, bool rightSide, double factorXY, double factorZ)
        {
            _intersection = intersection;
            _rightSide = rightSide;
            FactorXY = factorXY;
            FactorZ = factorZ;
        }

        public IEnumerable<Point3D> GetCurvePoints()
        {
            if (_intersection is IntersectionCurve curve)
            {
                // The arc is generated starting from the minor side, so reversing it makes the
                // sequence start at the PointOnMajor end.
                return GetArcPoints(curve).AsEnumerable().Reverse();
            }
            //直线相交没有可用的三个特征点，无法计算XYZ。此时所有的相交点的XYZ均与相交点相同
            return new List<Point3D>
            {
                _intersection.IntersectionPoint
            };
        }

        /// <summary>
        /// 弯道弧线点
        /// </summary>
        /// <returns></returns>
        private List<Point3D> GetArcPoints(IntersectionCurve geom)
        {
            var originalPoints = new[] { geom.PointOnMajor, geom.IntersectionPoint, geom.PointOnMinor };
            var angleOnMinor = XMath.GetAngle(geom.ArcCenter, (PointD)geom.PointOnMinor);
            var angleOnMajor = XMath.GetAngle(geom.ArcCenter, (PointD)geom.PointOnMajor);
            var circle = new Circle(geom.ArcCenter, geom.ArcRadius);
            double rotateAngle;
            // The sweep runs counterclockwise from the minor angle to the major angle, with 2π
            // added when it wraps past zero. For example, minor 6.11 and major 0.17 give 0.17 −
            // (6.11 − 6.28) ≈ 0.34. Equal angles fall into the else branch and give a full 2π.
            if (angleOnMajor > angleOnMinor)
            {
                rotateAngle = angleOnMajor - angleOnMinor;
            }
            else
            {
                rotateAngle = angleOnMajor - (angleOnMinor - 2 * Math.PI);
            }
            // On the right side the sweep becomes negative, so the arc goes clockwise the long way
            // round: 0.34 becomes about −5.94. A 2π sweep becomes zero, which collapses all
            // samples onto one point.
            if (_rightSide)
            {
                rotateAngle -= 2 * Math.PI;
            }
            List<Point3D> points = new List<Point3D>();
            for (int i = 0; i <= ArcSegmentNumber; i++)
            {
                double angle = XMath.FixAngle(angleOnMinor + rotateAngle / ArcSegmentNumber * i);
                var point = circle.PointOnCircle(angle);
                // Height is interpolated at the unscaled circle point, multiplied by FactorZ and
                // divided by 1000. XY is scaled afterwards, so the interpolation always uses the
                // raw geometry.
                var z = C3DMath.InterpolateTri(point.X, point.Y, originalPoints) * FactorZ / 1000;
                points.Add(new Point3D(point * (FactorXY), z));
            }
            return points;
        }
    }
}
