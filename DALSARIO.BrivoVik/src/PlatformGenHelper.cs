/*
 * Runs snap rounding with a given pixel size on platform and boundary polygons, then rebuilds road
 * platforms from the snapped 2D outlines. PerformSnapRounding runs the snapping and packs its
 * three outputs into one result. ReconstructPolygon pairs each original platform with the snapped
 * polygon at the same index and lifts that outline onto the plane of the original's usable 3D
 * points. It then drops repeated points and discards any result left with fewer than three points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine;

namespace DALSARIO.BrivoVik
{
    public class PlatformGenHelper
    {
        public struct SnapRoundingResult
        {
            public List<PolygonD> SnappedPlatforms;

            public List<PolygonD> SnappedBoundaries;

            public List<List<int>> SnapEdgeIndex;
        }

        public static SnapRoundingResult PerformSnapRounding(double pixelSize,
            List<PolygonD> platforms, List<PolygonD> boundaries)
        {
            SnapRoundingOption opt = new SnapRoundingOption(pixelSize, false, false, 1);

            // Only platforms and boundaries are supplied; the other two inputs are passed empty.
            SnappingConstructionBase sb = new SnappingConstructionBase(platforms,
                boundaries, new List<List<PointD>>(), new SortedDictionary<int, List<PolygonD>>());
            sb.PerformSnapRounding(opt);


            return new SnapRoundingResult()
            {
                SnappedPlatforms = sb.SnappedPlatforms,
                SnappedBoundaries = sb.SnappedBoundaries,
                SnapEdgeIndex = sb.SnapEdgeIndex
            };
        }
        public static List<RoadPlatform> ReconstructPolygon(List<PolygonD> snappedPlatforms,
            List<RoadPlatform> platforms)
        {
            List<RoadPlatform> newPlatforms = new List<RoadPlatform>();
            // snappedPlatforms[i] must belong to platforms[i], so the snapped list needs at least
            // platforms.Count entries. Because results that are too short are dropped, the
            // returned list can be shorter and its indices may not match the inputs.
            for (int i = 0; i < platforms.Count; i++)
            {
                RoadPlatform newPlat = regenPlatform(platforms[i], snappedPlatforms[i]);
                removeDuplicatePoints(newPlat);
                if (!isIncompletePlane(newPlat))
                    newPlatforms.Add(newPlat);
            }
            return newPlatforms;
        }

        /// <summary>
        /// Works like the list overload, taking the snapped platforms from a SnapRoundingResult.
        /// </summary>
        public static List<RoadPlatform> ReconstructPolygon(SnapRoundingResult res,
            List<RoadPlatform> platforms)
        {
            List<RoadPlatform> newPlatforms = new List<RoadPlatform>();
            for (int i = 0; i < platforms.Count; i++)
            {
                RoadPlatform newPlat = regenPlatform(platforms[i], res.SnappedPlatforms[i]);
                removeDuplicatePoints(newPlat);
                if (!isIncompletePlane(newPlat))
                    newPlatforms.Add(newPlat);
            }
            return newPlatforms;
        }

        /// <summary>
        /// Removes every later point equal to an earlier one, not just neighbours, so [A,B,A,C]
        /// becomes [A,B,C].
        /// </summary>
        private static void removeDuplicatePoints(RoadPlatform plat)
        {
            for (int i = 0; i < plat.Polygon.PtList.Count - 1; i++)
            {
                for (int j = i + 1; j < plat.Polygon.PtList.Count; j++)
                {
                    if (plat.Polygon[i] == plat.Polygon[j])
                    {
                        plat.Polygon.PtList.RemoveAt(j);
                        // Stepping j back makes the point that shifts into slot j get checked too.
                        j--;
                    }
                }
            }
        }

        /// <summary>
        /// Fewer than three points cannot bound an area.
        /// </summary>
        private static bool isIncompletePlane(RoadPlatform plat)
        {
            return plat.Polygon.PtList.Count < 3;
        }

        private static RoadPlatform regenPlatform(RoadPlatform platform, PolygonD snappedBoundary)
        {
            // Points whose Z is double.MaxValue, double.MinValue or infinite are left out so they
            // do not skew the fitted plane.
            List<Point3D> valid3D = platform.Polygon
                .Where(pt => pt.Z != double.MaxValue && pt.Z != double.MinValue && !double.IsInfinity(pt.Z))
                .Select(pt => new Point3D(pt.X, pt.Y, pt.Z))
                .ToList();

            Polygon3D poly3D = new Polygon3D(valid3D);
            Plane3D platformPlan = poly3D.Plane();
            // Each snapped 2D point gets the Z of the fitted plane at its X and Y, and the
            // platform type and thickness carry over unchanged.
            return new RoadPlatform(new Polygon3D(snappedBoundary.Select(pt =>
            new Point3D(pt.X, pt.Y, platformPlan.GetZ(pt))).ToList()),
            platform.PlatformType, platform.Thickness);
        }
    }
}
