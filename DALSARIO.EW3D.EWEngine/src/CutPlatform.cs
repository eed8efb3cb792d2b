/*
 * Builds a 2D face mesh from a platform and its sub-platforms, then cuts it with a line to get a
 * 3D profile. The constructor derives the platform's slope bound and pairs it, and each
 * sub-platform outline, with its owner. It merges their counter-clockwise 2D outlines into one
 * mesh and prepares a ray intersector over it. Cut runs the intersector, adds the line ends that
 * lie on a face, and elevates the sorted hits through faces shared with a neighbouring hit.
 */
using DALSARIO.Geometry;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.CutSection2;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine
{
    public partial class CutPlatform
    {
        Platform platform;
        List<SubPlatform2> subPlatforms;
        MergePolyIntoMesh platformMesh;
        DigitalRuneMeshRayIntersection2 meshRayIntersection;
        /// <summary>
        /// Position 0 pairs the main platform with its slope bound, and position i pairs
        /// subPlatforms[i - 1] with its outline. The order matches the polygons handed to the mesh
        /// merger, and Cut's lambda relies on that to map an index to its owner.
        /// </summary>
        List<KeyValuePair<IPlatform, Polygon3D>> platformPoly;

        public CutPlatform(Platform platform, List<SubPlatform2> subPlatforms)
        {
            // Both fields must be set before SlopeBound runs below, because it reads them.
            this.platform = platform;
            this.subPlatforms = subPlatforms;
            List<Polygon3D> polies = new List<Polygon3D>();
            platformPoly = new List<KeyValuePair<IPlatform, Polygon3D>>();
            polies.Add(SlopeBound());
            platformPoly.Add(new KeyValuePair<IPlatform, Polygon3D>(platform, polies.First()));

            polies.AddRange(subPlatforms.Select(p => new Polygon3D(p.PtList)));

            for (int i = 1; i < polies.Count; i++)
            {
                platformPoly.Add(new KeyValuePair<IPlatform, Polygon3D>(subPlatforms[i - 1], polies[i]));
            }

            List<PolygonD> polies2D = polies.Select(p => ((PolygonD)p).ReturnCounterClockWise()).ToList();
            platformMesh = new MergePolyIntoMesh(polies2D);
            platformMesh.Compute();
            meshRayIntersection = new DigitalRuneMeshRayIntersection2(platformMesh.MeshNetwork);
        }


        /// <summary>
        /// Subtracts inward auto-slope sub-platforms from the platform outline, keeps the exterior
        /// of the largest remaining region and lifts its vertices to the platform's elevation. If
        /// nothing remains, the result has no points.
        /// </summary>
        public Polygon3D SlopeBound()
        {
            PolygonD largestMaximalFeasibleRegion = MessWithSlopeInPlatform();
            Polygon3D slopeBound = new Polygon3D(ComputePolygon3D(platform, largestMaximalFeasibleRegion));
            return slopeBound;
        }

        /// <summary>
        /// Returns (line parameter, 3D point) pairs in ascending parameter order. Only the first
        /// entry of PointsWithFaceIndex is used.
        /// </summary>
        public List<Tuple<double, Point3D>> Cut(LineD line)
        {
            meshRayIntersection.ComputeIntersection(line);
            // The lambda maps an index to the platform at that position in platformPoly.
            PlatformZValueFinder platformFaceIndexZFinder = new PlatformZValueFinder(platformMesh,
                i => platformPoly[i].Key);

            var pointsWithFaceIndex = meshRayIntersection.PointsWithFaceIndex;

            // An end with no recorded hit is added with the face FindZ reports, so the stretch to
            // the nearest crossing can share a face. A NaN elevation means that end is off the
            // mesh, and it is left out.
            if (!pointsWithFaceIndex[0].ContainsKey(0) && !double.IsNaN(platformFaceIndexZFinder.FindZ(line.Interpolate(0), out int index0)))
            {
                pointsWithFaceIndex[0].Add(0, new FaceIndexList() { index0 });
            }

            if (!pointsWithFaceIndex[0].ContainsKey(1) && !double.IsNaN(platformFaceIndexZFinder.FindZ(line.Interpolate(1), out int index1)))
            {
                pointsWithFaceIndex[0].Add(1, new FaceIndexList() { index1 });
            }

            return GenerateIntersectionPoints(
                line,
                pointsWithFaceIndex[0],
                ComputeMeshWithZFunctor(platformPoly, platformMesh));
        }

        /// <summary>
        /// Walks consecutive sorted parameters, and a pair sharing no face index yields nothing.
        /// Each pair emits its start, elevated through the first shared face, and only the final
        /// pair also emits its end. Example: keys 0, 0.4 and 1 with faces {3}, {3,5} and {5} give 0
        /// on face 3, then 0.4 and 1 on face 5.
        /// </summary>
        List<Tuple<double, Point3D>> GenerateIntersectionPoints(
            LineD line, SortedDictionary<double, FaceIndexList> pointsWithFaceIndex,
                        Dictionary<int, Func<PointD, double>> faceIndexZFinder)
        {
            List<Tuple<double, Point3D>> toReturn = new List<Tuple<double, Point3D>>();
            List<double> locationsToFindElev = pointsWithFaceIndex.Keys.ToList();
            for(int i = 0; i < locationsToFindElev.Count - 1; i++)
            {
                var l1 = locationsToFindElev[i];
                var l2 = locationsToFindElev[i+1];
                var fil1 = pointsWithFaceIndex[l1];
                var fil2 = pointsWithFaceIndex[l2];
                var commonIndexList = fil1.Intersect(fil2).ToList();
                if (commonIndexList.Count == 0)
                {
                    continue;
                }
                int commonIndex = commonIndexList[0];

                var point1 = line.Interpolate(l1);
                var elev1 = faceIndexZFinder[commonIndex].Invoke(point1);
                var point1With3D = new Point3D(point1, elev1);
                toReturn.Add(new Tuple<double, Point3D>(l1, point1With3D));
                if(i == locationsToFindElev.Count - 2)
                {
                    var point2 = line.Interpolate(l2);
                    var elev2 = faceIndexZFinder[commonIndex].Invoke(point2);
                    var point2With3D = new Point3D(point2, elev2);
                    toReturn.Add(new Tuple<double, Point3D>(l2, point2With3D));
                }
            }
            return toReturn;
        }

        #region Helpers

        /// <summary>
        /// Keeps sub-platforms sloping inward with auto slope on, dedupes their outline points,
        /// makes them counter-clockwise and drops self-intersecting ones. All of them are then
        /// subtracted from the platform outline in one call.
        /// </summary>
        PolygonD MessWithSlopeInPlatform()
        {
            var autoSlopeSubs =
                subPlatforms.Where(plt => plt.CutFillOption.SlopeDirection == Direction.In
                                  && plt.CutFillOption.AutoSlope == EWData.AutoSlope.Yes)
                .Select(
                    plt => new PolygonD(plt.PolyBound().Distinct().ToList()).ReturnCounterClockWise()
                )
                .Where(plt => !plt.IsSelfIntersect()).ToList();

            var ps = platform.PolyBound().ReturnCounterClockWise();
            var polies = CGAPIInteropWrapper.BatchDifference(ps, autoSlopeSubs);
            if(polies.Count == 0)
            {
                return new PolygonD();
            }
            // Sorting puts the largest area first, and returning only its exterior discards any
            // holes.
            polies.Sort(new PolyHolesComparer());
            return polies.First().Exterior;
        }

        /// <summary>
        /// Larger areas sort first. Equal areas compare as 0, and List.Sort is not stable, so ties
        /// end up in an unspecified order.
        /// </summary>
        class PolyHolesComparer : IComparer<PolyHoles>
        {
            public int Compare(PolyHoles x, PolyHoles y)
            {
                if (x.Area < y.Area)
                {
                    return 1;
                }
                else if (x.Area > y.Area)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }
              
        /// <summary>
        /// Keeps each vertex's X and Y and takes Z from the platform's GetZ at that vertex. An
        /// empty polygon gives an empty list.
        /// </summary>
        static List<Point3D> ComputePolygon3D(Platform platform, PolygonD remainPoly2)
        {
            List<Point3D> polygon3D = new List<Point3D>();
            var p = platform;
            for (int i = 0; i < remainPoly2.PointList.Count; i++)
            {
                Point3D newPoint = new Point3D(remainPoly2.PointList[i].X, remainPoly2.PointList[i].Y, p.GetZ(remainPoly2.PointList[i]));
                polygon3D.Add(newPoint);
            }
            return polygon3D;
        }
        #endregion
    }
}
