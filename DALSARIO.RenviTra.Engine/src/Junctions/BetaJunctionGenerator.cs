/*
 * Builds 3D junction-fill polygons for a T junction, one set on each side of the minor road.
 * Generate(JunctionT) reads the left and right geometry sets from the junction. For each side that
 * has a shoulder geometry, it adds a fill polygon bounded by the minor carriageway edge, a corner
 * arc and the major shoulder, then two bands running between the shoulder, verge and drain-reserve
 * arcs. GetArcPoints supplies the interior arc points to both kinds of polygon, so the fill and
 * the first band share their shoulder-arc vertices. X and Y are multiplied by Scale, Z by 1 or
 * Scale depending on ZIsInMeter, and each ring is made counter-clockwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine;

namespace DALSARIO.RenviTra.Engine.Junctions
{
    public sealed class BetaJunctionGenerator : IJunctionGenerator
    {
        //this const determines how many arc segments to generate.
        //building a 3-arc-segments polygon seems to produce good looking junction
        //we need these additional segments to allow platforms to blend in well
        private const double ArcSegmentNumber = 3;
        /// <summary>
        /// Factor applied to every output X and Y, and to Z as well when ZIsInMeter is false; a
        /// plan point at (1.2, 3.4) becomes (1200, 3400).
        /// </summary>
        private const double Scale = 1000;
        /// <summary>
        /// Two pi, used to wrap the arc sweep so it is positive before the side-dependent sign is
        /// applied.
        /// </summary>
        private const double FullCircle = 6.2831853071796;

        /// <summary>
        /// When true, elevations pass through with factor 1; when false they are multiplied by
        /// Scale like the plan coordinates.
        /// </summary>
        public bool ZIsInMeter { get; set; }
        
        public List<RoadPlatform> Generate(JunctionX jx, out IList<bool[]> slopeInfo)
        {
            slopeInfo = null;
            return null;
        }

        public List<RoadPlatform> Generate(JunctionT jt, out IList<bool[]> slopeInfo)
        {
            var platforms = new List<RoadPlatform>();
            slopeInfo = new List<bool[]>();


            // Returns an empty list, not null, when either road lacks RoadOffsets2 or
            // SuperElevations, so callers can iterate the result directly.
            if (jt.MajorRoad.RoadOffsets2 == null
                || jt.MajorRoad.SuperElevations == null
                || jt.MinorRoad.RoadOffsets2 == null
                || jt.MinorRoad.SuperElevations == null)
                return platforms;

            var factorZ = ZIsInMeter ? 1 : Scale;

            RoadOffsetBaseEx offsetBase, offsetBaseRev;
            // The minor road's two shoulder offset bases; offsetBaseRev goes with the Right edge
            // and offsetBase with the Left edge below.
            jt.getMinorShoulders(out offsetBase, out offsetBaseRev);

            var left = jt.GetLeftGeometries();
            var pt1 = left.ShoulderGeometry;
            if (pt1 != null)
            {
                IList<PointD> minorLanePts;
                // Which minor edge faces the left corner depends on the minor road's direction:
                // its Right edge when it starts at the junction, its Left edge when it ends there.
                if (jt.AtStartOfMinor)
                    minorLanePts = jt.MinorRoad.GetCWGeometry(RoadOffsetDirection.Right, offsetBaseRev).Get2DPoints();
                else
                    minorLanePts = jt.MinorRoad.GetCWGeometry(RoadOffsetDirection.Left, offsetBase).Get2DPoints();
                // The fill comes first, then the shoulder-to-verge band and the
                // verge-to-drain-reserve band; an unset verge or drain reserve falls back to the
                // inner geometry, the pair compares equal and that band is skipped.
                GenerateJunction(jt, slopeInfo, platforms, factorZ, pt1, minorLanePts, false);
                GenerateJunctionVerge(jt, slopeInfo, platforms, factorZ, pt1, left.VergeGeometry, false);
                GenerateJunctionVerge(jt, slopeInfo, platforms, factorZ, left.VergeGeometry, left.DrainReserveGeometry, false);
            }

            var right = jt.GetRightGeometries();
            var pt2 = right.ShoulderGeometry;
            if (pt2 != null)
            {
                IList<PointD> minorLanePts;
                // Mirror of the left side: the edge choice swaps, and right is passed as true so
                // GetArcPoints sweeps the other way.
                if (jt.AtStartOfMinor)
                    minorLanePts = jt.MinorRoad.GetCWGeometry(RoadOffsetDirection.Left, offsetBase).Get2DPoints();
                else
                    minorLanePts = jt.MinorRoad.GetCWGeometry(RoadOffsetDirection.Right, offsetBaseRev).Get2DPoints();
                GenerateJunction(jt, slopeInfo, platforms, factorZ, pt2, minorLanePts, true);
                GenerateJunctionVerge(jt, slopeInfo, platforms, factorZ, pt2, right.VergeGeometry, true);
                GenerateJunctionVerge(jt, slopeInfo, platforms, factorZ, right.VergeGeometry, right.DrainReserveGeometry, true);
            }
            
            foreach (var platform in platforms)
            {
                // Every platform from both sides, fill and bands alike, takes the major road's
                // shoulder thickness.
                platform.Thickness = jt.MajorRoad.ShoulderThickness;
            }

            return platforms;
        }

        /// <summary>
        /// Assembles one ring: points along the minor edge from the intersection to PointOnMinor,
        /// the arc interior from the minor side towards the major side, then the major shoulder
        /// from PointOnMajor to the intersection. A radius of 0 adds nothing.
        /// </summary>
        private void GenerateJunction(JunctionT jt, IList<bool[]> slopeInfo, List<RoadPlatform> platforms, double factorZ, JunctionGeometry geometry, IList<PointD> mnrLanePts, bool right)
        {
            if (geometry.ArcRadius == 0)
                return;

            RoadOffsetBaseEx offsetBase = null;
            var offsetDir = jt.getMajorShoulder(ref offsetBase);
            var majorShoulderPts = jt.MajorRoad.GetCWGeometry(offsetDir, offsetBase).Get2DPoints();

            var eleIntersectionPoint = jt.MajorRoad.GetElevation(geometry.IntersectionPoint);
            var eleOnMajor = jt.MajorRoad.GetElevation(geometry.PointOnMajor);
            var eleOnMinor = jt.MinorRoad.GetElevation(geometry.PointOnMinor);

            // Triangle of the major point, intersection point and minor point at their road
            // elevations, in unscaled plan units; minor-edge and arc points take their elevation
            // from it, blending both roads.
            var vTri = new[]
                       {
                           new Point3D (geometry.PointOnMajor.X, geometry.PointOnMajor.Y, eleOnMajor),
                           new Point3D (geometry.IntersectionPoint.X, geometry.IntersectionPoint.Y, eleIntersectionPoint),
                           new Point3D (geometry.PointOnMinor.X, geometry.PointOnMinor.Y, eleOnMinor),
            };

            var lst = new List<Point3D>();

            double tolerance = 0.01;
            int fromIndex;
            // 0.01-unit tolerance for matching the intersection point to the minor edge; fromIndex
            // receives the matched segment index.
            if (!mnrLanePts.IsPointOnLine(geometry.IntersectionPoint, tolerance, out fromIndex))
            {
                // When the intersection is off the minor edge, the ring starts at the junction
                // location with the major road's elevation; for a minor road ending here, the walk
                // starts from the last vertex.
                lst.Add(new Point3D(jt.Location * Scale, jt.MajorRoad.GetElevation(jt.Location) * factorZ));
                if (!jt.AtStartOfMinor)
                    fromIndex = mnrLanePts.Count - 1;
            }

            int toIndex;
            mnrLanePts.IsPointOnLine(geometry.PointOnMinor, tolerance, out toIndex);
            // For a minor road ending here, the start index moves back by one so fromIndex + 1
            // below addresses the start vertex, e.g. Count - 1 becomes Count - 2 and
            // mnrLanePts[fromIndex + 1] is the last vertex.
            if (fromIndex != toIndex)
            {
                if (!jt.AtStartOfMinor)
                    fromIndex--;
            }

            if (fromIndex != toIndex)
            {
                // Maps a plan point to an output vertex: X and Y scaled, Z interpolated on the
                // triangle and multiplied by factorZ.
                Func<PointD, Point3D> does = pt =>
                       new Point3D(pt * Scale, C3DMath.InterpolateTri(pt.X, pt.Y, vTri) * factorZ);

                //if the distance between FromPoint and the PointOnMinor is < 10mm, simply connect them
                int indexTo;
                if (mnrLanePts.IsPointOnLine(geometry.PointOnMinor, 0.01, out indexTo))
                {
                    lst.AddRange(mnrLanePts.subList(mnrLanePts[fromIndex + 1], geometry.PointOnMinor).Select(does));
                }
                else
                {
                    // When PointOnMinor is not matched, the walk runs to the first vertex (minor
                    // starts here) or the last; when fromIndex is at or beyond Count - 2, only the
                    // last vertex is added before PointOnMinor.
                    if (jt.AtStartOfMinor)
                        lst.AddRange(mnrLanePts.subList(mnrLanePts[fromIndex + 1], mnrLanePts.First()).Select(does));
                    else if (fromIndex < mnrLanePts.Count - 2)
                        lst.AddRange(mnrLanePts.subList(mnrLanePts[fromIndex + 1], mnrLanePts.Last()).Select(does));
                    else
                        lst.Add(does(mnrLanePts.Last()));
                    lst.Add(does(geometry.PointOnMinor));
                }
            }
            else
            {
                // Both points fall on the same edge segment, so the edge contributes only
                // PointOnMinor, at the minor road's own elevation.
                lst.Add(new Point3D(geometry.PointOnMinor * Scale, jt.MinorRoad.GetElevation(geometry.PointOnMinor) * factorZ));
            }

            // Only the arc's interior points come from GetArcPoints; its end points are not
            // repeated here.
            lst.AddRange(GetArcPoints(jt, geometry, factorZ, right));

            // a bit of TLC for if major shoulder's first point and last point are equal
            IList<PointD> majors = majorShoulderPts;
            // A closed shoulder ring, first vertex equal to last, is re-cut to start and end at
            // the vertex farthest from the intersection, moving the seam away from it. Example:
            // [A,B,C,D,A] with C farthest (index 2) becomes [C,D,A,B,C].
            if (majorShoulderPts.First() == majorShoulderPts.Last())
            {
                var first = majorShoulderPts.First();
                foreach (var pt in majorShoulderPts)
                {
                    if (pt.Distance(geometry.IntersectionPoint) > first.Distance(geometry.IntersectionPoint))
                        first = pt;
                }
                
                var firstIndex = majorShoulderPts.IndexOf(first);
                var tmp = new List<PointD>();
                // This loop stops before the duplicate closing vertex; the next one copies from
                // the start through firstIndex, closing the ring on the farthest vertex again.
                for (var i = firstIndex; i < majorShoulderPts.Count - 1; i++)
                    tmp.Add(majorShoulderPts[i]);
                for (var i = 0; i <= firstIndex; i++)
                    tmp.Add(majorShoulderPts[i]);

                var move = tmp.Count - firstIndex - 1;
                fromIndex = (fromIndex + move) % tmp.Count;
                if (fromIndex < 0) fromIndex += tmp.Count;
                majors = tmp;
            }

            // Major shoulder section from the point mapped from PointOnMajor to the point mapped
            // from the intersection, each vertex at the major road's elevation.
            lst.AddRange(majors.subList(majors.MapPointToLineSegment(geometry.PointOnMajor), 
                majors.MapPointToLineSegment(geometry.IntersectionPoint)).Select(pt =>
                new Point3D(pt*Scale, jt.MajorRoad.GetElevation(pt)*factorZ)));

            // The winding is normalised here, so the vertex order above need not have a fixed
            // orientation.
            platforms.Add(new RoadPlatform(
                new Polygon3D(lst).ReturnCounterClockWise(),
                RoadPlatform.Type.Junction));
        }

        /// <summary>
        /// Builds a band between two nested arcs: outer major point, inner major point, inner arc
        /// reversed, inner minor point, outer minor point, then outer arc, closing back at the
        /// start. A shared end point is added once.
        /// </summary>
        private void GenerateJunctionVerge(JunctionT jt, IList<bool[]> slopeInfo, List<RoadPlatform> platforms, double factorZ, JunctionGeometry innerGeometry, JunctionGeometry outerGeometry, bool right)
        {
            // Returns nothing when either arc has radius 0 or the two geometries are equal by
            // value, as when the outer one falls back to the inner.
            if (innerGeometry.ArcRadius == 0 || outerGeometry.ArcRadius == 0 || innerGeometry == outerGeometry)
                return;

            var lst = new List<Point3D>
            {
                new Point3D(outerGeometry.PointOnMajor * Scale, jt.MajorRoad.GetElevation(outerGeometry.PointOnMajor) * factorZ)
            };
            if (innerGeometry.PointOnMajor != outerGeometry.PointOnMajor)
                lst.Add(new Point3D(innerGeometry.PointOnMajor * Scale, jt.MajorRoad.GetElevation(innerGeometry.PointOnMajor) * factorZ));

            var reverseInnerArc = GetArcPoints(jt, innerGeometry, factorZ, right);
            // Reversed so the ring runs along the inner arc from the major side to the minor side,
            // then back along the outer arc.
            reverseInnerArc.Reverse();
            lst.AddRange(reverseInnerArc);

            lst.Add(new Point3D(innerGeometry.PointOnMinor * Scale, jt.MinorRoad.GetElevation(innerGeometry.PointOnMinor) * factorZ));
            if (innerGeometry.PointOnMinor != outerGeometry.PointOnMinor)
                lst.Add(new Point3D(outerGeometry.PointOnMinor * Scale, jt.MinorRoad.GetElevation(outerGeometry.PointOnMinor) * factorZ));

            lst.AddRange(GetArcPoints(jt, outerGeometry, factorZ, right));

            platforms.Add(new RoadPlatform(
                new Polygon3D(lst).ReturnCounterClockWise(),
                RoadPlatform.Type.Junction));
        }

        /// <summary>
        /// Returns ArcSegmentNumber - 1 points strictly inside the arc from PointOnMinor to
        /// PointOnMajor, with elevations interpolated on the triangle of the two end points and the
        /// intersection point.
        /// </summary>
        private List<Point3D> GetArcPoints(JunctionT jt, JunctionGeometry geom, double factorZ, bool right)
        {
            var eleIntersectionPoint = jt.MajorRoad.GetElevation(geom.IntersectionPoint);
            var eleOnMajor = jt.MajorRoad.GetElevation(geom.PointOnMajor);
            var eleOnMinor = jt.MinorRoad.GetElevation(geom.PointOnMinor);
            var vTri = new[]
                       {
                           new Point3D (geom.PointOnMajor.X, geom.PointOnMajor.Y, eleOnMajor),
                           new Point3D (geom.IntersectionPoint.X, geom.IntersectionPoint.Y, eleIntersectionPoint),
                           new Point3D (geom.PointOnMinor.X, geom.PointOnMinor.Y, eleOnMinor),
                       };

            var AngleOnMinor = XMath.GetAngle(geom.ArcCenter, geom.PointOnMinor);
            var AngleOnMajor = XMath.GetAngle(geom.ArcCenter, geom.PointOnMajor);

            var arc = new Circle(geom.ArcCenter, geom.ArcRadius);
            double subtended;
            // Counter-clockwise sweep from the minor angle to the major angle, kept in (0,
            // FullCircle]; equal angles give a full circle. Example: minor 5.8, major 0.3 gives
            // 0.3 - (5.8 - 6.2832) = 0.7832.
            if (AngleOnMajor > AngleOnMinor)
                subtended = AngleOnMajor - AngleOnMinor;
            else
                subtended = AngleOnMajor - (AngleOnMinor - FullCircle);

            // On the right side the sweep turns clockwise: 0.7832 becomes 0.7832 - 6.2832 = -5.5.
            if (right) subtended -= FullCircle;

            var result = new List<Point3D>();
            // With ArcSegmentNumber 3, i is 1 and 2, giving points at one third and two thirds of
            // the sweep; i = 0 and i = 3, the end points, are left out.
            for (var i = 1; i < ArcSegmentNumber; i++)
            {
                // Example: minor angle 1.0 and sweep 1.5 give angles 1.5 and 2.0 before FixAngle
                // is applied.
                var ang = XMath.FixAngle(AngleOnMinor + subtended / ArcSegmentNumber * i);
                var pt = arc.PointOnCircle(ang);
                // Interpolation uses the unscaled point to match the triangle; only the output X
                // and Y are scaled.
                var eleArc = C3DMath.InterpolateTri(pt.X, pt.Y, vTri) * factorZ;
                result.Add(new Point3D(pt * Scale, eleArc));
            }
            return result;
        }
    }//class 
}
