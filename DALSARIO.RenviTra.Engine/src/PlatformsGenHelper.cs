/*
 * Turns two road edge lines, an inner and an outer, into a strip of 3D platform polygons and
 * splits any non-planar polygon into planar pieces. GeneratePlatformBetween walks both lines by
 * chainage. It builds one polygon per inner segment from the inner points going forward and the
 * matching outer points coming back, so neighbouring polygons share their boundary points. Where
 * two consecutive points share one chainage, distance to the string line decides which of them
 * bounds the polygon. Each polygon is made counter-clockwise, scaled, and passed to
 * GetPlanarPolies, which cuts off ears recursively or uses a Delaunay triangulation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.CGAPINet;

namespace DALSARIO.RenviTra.Engine
{
    /// <summary>
    /// Helper class to generate platforms based on CWLines
    /// </summary>
    public class PlatformsGenHelper
    {
        /// <summary>
        /// Multiplier for the plan coordinates of output polygons.
        /// </summary>
        private readonly double factor;
        /// <summary>
        /// Multiplier for the elevations of output polygons.
        /// </summary>
        private readonly double factorZ;

        public PlatformsGenHelper(double f, double fz)
        {
            factor = f;
            factorZ = fz;
        }

        /// <summary>
        /// Creates a list of platform between two CWLines 
        /// </summary>
        public IList<RoadPlatform> GeneratePlatformBetween(
                RoadGeometry inner, RoadGeometry outer, RoadString rs, RoadPlatform.Type type, double thickness = 0)
        {
            // Maps a chainage to the point on the road string's adjusted line, with the road's
            // elevation there; it is the reference for choosing between two points at one
            // chainage.
            Func<double, Point3D> stringLine = new Func<double, Point3D>(
                delegate (double d)
                {
                    PointD v = rs.GetPointOnAdjustedLine(d);
                    double z = rs.GetElevation(v);
                    return new Point3D(v, z);
                });
            return GeneratePlatformBetween(inner, outer, stringLine, type, thickness);
        }

        /// <summary>
        /// Points and Chainages of each line are read as parallel lists. At least two inner and two
        /// outer points are needed, since index 1 is read unconditionally. addConnectingPts selects
        /// the Delaunay path in GetPlanarPolies.
        /// </summary>
        public IList<RoadPlatform> GeneratePlatformBetween(RoadGeometry inner, RoadGeometry outer, Func<double, Point3D> stringLine, 
            RoadPlatform.Type type, double thickness = 0.0, bool addConnectingPts = false) 
        {
            var innerPts = inner.Points;
            var innerChainages = inner.Chainages;
            var outerPts = outer.Points;
            var outerChainages = outer.Chainages;
            int innerIndex = 0, outerIndex = 0;
            var startPlane = stringLine(innerChainages[0]);
            // When the inner line opens with two points at one chainage, the one nearer the string
            // line is skipped so the strip starts at the farther one; the outer line instead keeps
            // the nearer one.
            if (innerChainages[0] == innerChainages[1] && startPlane.Distance(innerPts[0]) < startPlane.Distance(innerPts[1]))
                innerIndex++;
            if (outerChainages[0] == outerChainages[1] && startPlane.Distance(outerPts[0]) > startPlane.Distance(outerPts[1]))
                outerIndex++;
            List<RoadPlatform> platforms = new List<RoadPlatform>();
            while (innerIndex < innerPts.Count - 1)
            {
                List<Point3D> right = new List<Point3D>();
                List<Point3D> left = new List<Point3D>();
                // Start chainage of the segment, used below to choose the last outer point.
                double num1 = innerChainages[innerIndex];
                right.Add(innerPts[innerIndex]);
                if (innerChainages[innerIndex] == innerChainages[innerIndex + 1])
                {
                    // A same-chainage pair at the last two inner points leaves no segment to
                    // build, so the loop ends.
                    if (innerIndex == innerPts.Count - 2)
                        break;
                    right.Add(innerPts[innerIndex = innerIndex + 1]);
                }
                // innerIndex now marks the segment's end, and the next iteration starts again from
                // this point.
                right.Add(innerPts[innerIndex = innerIndex + 1]);
                if (innerIndex < innerChainages.Count - 1 &&
                    innerChainages[innerIndex] == innerChainages[innerIndex + 1])
                {
                    // If the end point has a twin at the same chainage and is the nearer of the
                    // two to the string line, the farther twin is added and becomes the next
                    // segment's start.
                    if (stringLine(innerChainages[innerIndex]).Distance(innerPts[innerIndex]) <
                        stringLine(innerChainages[innerIndex]).Distance(innerPts[innerIndex + 1]))
                    {
                        right.Add(innerPts[innerIndex = innerIndex + 1]);
                    }
                }
                left.Add(outerPts[outerIndex]);
                if (outerIndex < outerChainages.Count - 1 && outerChainages[outerIndex] == outerChainages[outerIndex + 1])
                    left.Add(outerPts[outerIndex = outerIndex + 1]);
                // Outer points are taken until one reaches the inner end chainage. For example,
                // with the inner end at 40 and outer chainages 0, 15, 30, 45 from index 0, points
                // 15, 30 and 45 are added and outerIndex stops at 3.
                while (outerIndex < outerChainages.Count - 1 && outerChainages[outerIndex] < innerChainages[innerIndex])
                    left.Add(outerPts[outerIndex = outerIndex + 1]);
                if (outerIndex < outerChainages.Count - 1 && outerChainages[outerIndex + 1] == outerChainages[outerIndex])
                {
                    // Of a same-chainage twin at the outer end, the point nearer the string line
                    // becomes the end.
                    if (stringLine(outerChainages[outerIndex]).Distance(outerPts[outerIndex]) > 
                        stringLine(outerChainages[outerIndex]).Distance(outerPts[outerIndex + 1]))
                    {
                        left.Add(outerPts[outerIndex = outerIndex + 1]);
                    }
                }
                // One more outer point is taken when the next outer chainage is closer to num1
                // than the current one.
                if (outerIndex < outerChainages.Count - 1 && Math.Abs(outerChainages[outerIndex + 1] - num1) < Math.Abs(outerChainages[outerIndex] - num1))
                    left.Add(outerPts[outerIndex = outerIndex + 1]);
                // On the last inner segment, all remaining outer points are added so the strip
                // reaches the end of the outer line.
                if (innerIndex == innerChainages.Count - 1)
                {
                    while (++outerIndex < outerChainages.Count) left.Add(outerPts[outerIndex]);
                }
                // Reversing the outer points makes the ring run forward along the inner edge and
                // back along the outer edge.
                left.Reverse();
                // Union removes repeated 3D points while keeping first-seen order.
                var union = right.Union(left).ToList();

                // Elevation for each plan position, taken from the first point seen there, because
                // the 2D polygon below has no Z.
                var map = new Dictionary<PointD, double>();
                foreach (var p in union)
                {
                    var k = p.ToPointD();
                    if (!map.ContainsKey(k))
                        map.Add(k, p.Z);
                }
                // Only distinct plan positions are kept, and polygons whose 2D area is not
                // positive produce no platform.
                var polygon2D = new PolygonD(union.Select(p => p.ToPointD()).Distinct().ToList()).ReturnCounterClockWise();
                if (polygon2D.Area > 0)
                {
                    // Scaling is applied here, after the lookup in map by unscaled position.
                    var surfaces = GetPlanarPolies(
                        new Polygon3D(polygon2D.PointList.Select(p => new Point3D(p * factor, map[p] * factorZ)).ToList()),
                        addConnectingPts);

                    foreach (var scf in surfaces)
                    {
                        // Each planar piece becomes its own platform with the same type and
                        // thickness.
                        var plf = new RoadPlatform(scf, type, thickness);
                        platforms.Add(plf);
                    }
                }
            }
            return platforms;
        }

        /// <summary>
        /// The polygon is returned unchanged if IsAValidPlane accepts it, and nothing is returned
        /// if its area is under 0.0001; otherwise it is cut into pieces.
        /// </summary>
        public static IEnumerable<Polygon3D> GetPlanarPolies(Polygon3D original, bool allowCollinearPoints = false)
        {
            if (original.IsAValidPlane(double.NaN))
                return new List<Polygon3D> { original };
            if (Math.Abs(original.Area()) < 0.0001)
                return new List<Polygon3D>();

            // The copy is cut down, leaving original untouched.
            Polygon3D working = new Polygon3D(new List<Point3D>(original.PtList));

            if (!allowCollinearPoints)
            {
                // The ear search runs on the 2D projection, and its index applies to working,
                // which has the same vertex order. If no ear exists, the whole polygon is dropped.
                int earIndex = FindEarIndex((PolygonD)original);
                if (earIndex == -1)
                    return new List<Polygon3D>();

                Polygon3D ear = new Polygon3D(new Point3D[]
                {
                    working.PtList[earIndex],
                    working.PtList[(earIndex + 1) % working.PtList.Count],
                    working.PtList[(earIndex + 2) % working.PtList.Count]
                });

                // Removing the ear's middle vertex leaves one fewer vertex, so each recursion step
                // works on a smaller polygon.
                working.PtList.RemoveAt((earIndex + 1) % working.PtList.Count);

                var result = new List<Polygon3D>();
                // Zero-area ears, such as three collinear points, are not emitted.
                if (ear.Area() > 0)
                    result.Add(ear);

                // The recursive call always uses ear cutting, so the Delaunay choice applies only
                // at the top level.
                return result.Concat(GetPlanarPolies(working.ReturnCounterClockWise(), false));
            }
            else
            {
                // Delaunay triangulation through the CGAPI wrapper with tolerance 1e-20.
                return CGAPIInteropWrapper.DelaunayTriangulation_Polygon3D(original, 1e-20);
            }
        }

        /// <summary>
        /// Finds index of a triangle (A,B,C) that does describe an ear of the polygon
        /// </summary>
        /// <returns> 
        /// index of A if an ear (B,C) has been found, otherwise -1
        /// </returns>
        private static int FindEarIndex(PolygonD poly)
        {
            List<PointD> points = poly.PointList;
            // Tries every consecutive triple in turn, wrapping around the end, and returns the
            // first that qualifies.
            for (int i = 0; i < poly.PCount; ++i)
            {
                int b = (i + 1) % poly.PCount;
                int c = (b + 1) % poly.PCount;
                if (IsEar(points, i, b, c))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Checks triangle (A,B,C) is an ear of a polygon
        /// </summary>
        private static bool IsEar(List<PointD> points, int A, int B, int C)
        {
            // if angle ABC is less than PI
            if ((new LineD(points[B], points[A]).AngleR(new LineD(points[B], points[C])) < Math.PI))
                return false;

            // or if polygon ABC contains any vertex of the polygon
            PolygonD abcPoly = new PolygonD(new PointD[] { points[A], points[B], points[C] });
            for (int i = 0; i < points.Count; ++i)
            {
                // The triangle's own corners are skipped, so only other vertices can disqualify
                // it.
                if (i == A || i == B || i == C)
                    continue;
                if (abcPoly.Contains(points[i]))
                    return false;
            }

            // then triangle ABC is an ear
            return true;
        }
    }
}
