/*
 * Builds 3D terrain surfaces under each platform's plan polygons by meshing them in 2D and lifting
 * every mesh point to a height interpolated from clustered surveyor points. The constructor
 * clusters the points, drops polygons with fewer than three points and drops platforms left with
 * none. MeshMethod and InterpolationTechnique must be set before Generate is called. Generate
 * meshes every polygon into patches that share one point list with prefix offsets, interpolates
 * all heights in one pass, and slices the patches back per platform into TerrainMesh3D.
 * ComputePlatformMesh reads TerrainMesh3D, so its result is empty until Generate has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWData.AdvancedGeometry;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.Controller

{
    using DALSARIO.CGAPINet;

    #region Helper Class

    /// <summary>
    /// Gives one element per triangle of the triangulation, and each triangle gets its own three
    /// coordinates, so vertices shared by neighbouring triangles are repeated.
    /// </summary>
    public class TriangularMeshMethod : IMeshMethod
    {
        public DALSARIO.Parameters.EngineEnum Engine { get; set; }

        public ElementCoordinate2D GenerateMesh(PolygonD polygonD, double scaleFactor)
        {
            List<PointD> ptList = new List<PointD>();
            List<Element> elemList = new List<Element>();

            List<PolygonD> tris = polygonD.Triangulate();

            for (int i = 0; i < tris.Count; i++)
            {
                // The indices are taken before the triangle's vertices are appended, so they point
                // at the coordinates added just below; this relies on each triangle having exactly
                // three points.
                List<int> triIndex = new List<int> { ptList.Count, ptList.Count + 1, ptList.Count + 2 };
                elemList.Add(new Element(triIndex));
                for (int j = 0; j < tris[i].Count(); j++)
                {
                    ptList.Add(tris[i][j]);
                }
            }

            return new ElementCoordinate2D { Elements = elemList, Coordinates = ptList };
        }

        public int GetGridStep(PolygonD platform, double scaleFactor)
        {
            return 10;
        }
    }

    public class TerrainPlatformGeneration<T> : ITerrainPlatformGeneration<T>
        where T : IPlatform
    {
        /// <summary>
        /// Holds the number of 2D mesh patches made for each platform, in PlatformList order;
        /// Generate uses it to find each platform's run of patches.
        /// </summary>
        private List<int> parts;
        public Dictionary<T, IEnumerable<Polygon3D>> PlatformList { get; set; }
        public Dictionary<T, List<Polygon3D>> TerrainMesh3D { get; private set; }
        public DALSARIO.EW3D.EWEngine.Interpolation.InterpolationParams InterpolationTechnique { get; set; }
        public List<Point3D> SurveyorPoints { get; set; }
        public IMeshMethod MeshMethod { get; set; }
        public int MaxSurveyorPoints { get; set; }
        public Dictionary<T, double> PlatformWithOffset { get; private set; }
        public double ScaleFactor { get; set; }

        public double RemovePercentage()
        {
            if (this.SurveyorPoints.Count <= this.MaxSurveyorPoints)
            {
                return 0;
            }

            // The arithmetic is done in integers and truncates before becoming a double: 130
            // points with a maximum of 100 give 3000 / 130 = 23.
            return (this.SurveyorPoints.Count - this.MaxSurveyorPoints) * 100 / this.SurveyorPoints.Count;
        }

        public static double GridSize(List<Point3D> surveyorPoints, int maxSurveyPoints)
        {
            double minX = surveyorPoints.Min(sp => sp.X);
            double minY = surveyorPoints.Min(sp => sp.Y);
            double maxX = surveyorPoints.Max(sp => sp.X);
            double maxY = surveyorPoints.Max(sp => sp.Y);
            // Computes the side of a square cell that splits the survey bounding box into about
            // maxSurveyPoints cells: a 100 by 50 box with 200 points gives sqrt(25) = 5. An empty
            // list makes Min throw.
            return Math.Sqrt((maxX - minX) * (maxY - minY) / maxSurveyPoints);
        }

        public TerrainPlatformGeneration(List<Point3D> surveryorPoints, Dictionary<T, IEnumerable<Polygon3D>> platforms, int maxSurveyorPoints)
            : this(surveryorPoints, platforms, platforms.ToDictionary(pls => pls.Key, pls => 0.0), maxSurveyorPoints)
        {
        }

        /// <summary>
        /// platformWithOffset must hold a key for every platform that is kept, because Generate
        /// looks each one up by key.
        /// </summary>
        public TerrainPlatformGeneration(List<Point3D> surveryorPoints, Dictionary<T, IEnumerable<Polygon3D>> platforms, Dictionary<T, double> platformWithOffset, int maxSurveyorPoints)
        {
            this.MaxSurveyorPoints = maxSurveyorPoints;
            this.PlatformWithOffset = platformWithOffset;
            // Interpolation later uses this clustered set, not the input list.
            ClusterPointData clusterData = new ClusterPointData(false, GridSize(surveryorPoints, maxSurveyorPoints));
            this.SurveyorPoints = CGAPIInteropWrapper.ClusterPoints(surveryorPoints, clusterData);
            var platformPic = platforms.Select(p => new KeyValuePair<T, IEnumerable<Polygon3D>>(p.Key, p.Value.Where(poly => poly.PtList.Count >= 3))).ToList();

            this.PlatformList = platformPic.Where(plt => plt.Value.Any()).ToDictionary(plt => plt.Key, plt => plt.Value);
            this.TerrainMesh3D = new Dictionary<T, List<Polygon3D>>();
            this.ScaleFactor = 1;
        }

        /// <summary>
        /// Sets all the value and offset platform's mech based on the surveryorpoints
        /// </summary>
        /// <returns></returns>
        public Dictionary<T, CondensedMeshWithPlatForm> ComputePlatformMesh()
        {
            Dictionary<T, CondensedMeshWithPlatForm> dictMesh = new Dictionary<T, CondensedMeshWithPlatForm>();
            foreach (var dictMeshRow in this.TerrainMesh3D)
            {
                var calc = new PolyHedronCompute.CutFillCompute(dictMeshRow.Key.PavementOffsetPlatform().GetPlan(), dictMeshRow.Value);
                var meshPlat = calc.Compute();
                dictMesh.Add(dictMeshRow.Key, meshPlat);
            }

            return dictMesh;
        }

        /// <summary>
        /// Genrated the platform mechs
        /// </summary>
        public virtual void Generate()
        {
            if (this.PlatformList.Count == 0)
            {
                return;
            }
            // count holds prefix offsets into ptList: it starts at 0 and each patch appends its
            // end, so patch k owns ptList[count[k]] up to count[k+1]. keyList records this loop's
            // platform order so the second loop can pair keys with parts.
            List<int> count = new List<int>();
            count.Add(count.Count);
            List<List<Element>> elemLList = new List<List<Element>>();
            List<PointD> ptList = new List<PointD>();
            List<T> keyList = new List<T>();
            this.parts = new List<int>();


            foreach (var plat in this.PlatformList)
            {
                int totalPatchCount = 0;
                foreach (Polygon3D platView in plat.Value)
                {
                    PolygonD poly = new PolygonD(platView.PtList.Select(row => new PointD(row.X, row.Y)).ToList());

                    if (poly.IsConCave)
                    {
                        // Concave polygons are cleaned and split into convex pieces, and each
                        // piece becomes its own patch.
                        List<List<PolygonD>> polyListConvex = CGAPIInteropWrapper.PolygonOptimalConvexApproximation(this.CleanPolygon(poly));
                        foreach (var polyConvex in polyListConvex)
                        {
                            foreach (PolygonD poly2 in polyConvex)
                            {

                                ElementCoordinate2D coordDict1 = this.Create2DMesh(poly2);

                                count.Add(count.Last() + coordDict1.Coordinates.Count);
                                ptList.AddRange(coordDict1.Coordinates);
                                elemLList.Add(coordDict1.Elements);
                            }

                        }

                        totalPatchCount += polyListConvex.Sum(p => p.Count);
                    }
                    else
                    {
                        ElementCoordinate2D coordDict1 = this.Create2DMesh(poly);

                        count.Add(count.Last() + coordDict1.Coordinates.Count);
                        ptList.AddRange(coordDict1.Coordinates);
                        elemLList.Add(coordDict1.Elements);
                        totalPatchCount++;
                    }

                }

                this.parts.Add(totalPatchCount);
                keyList.Add(plat.Key);
            }




            List<double> zList = this.GetZList(ptList);
            int m = 0;
            for (int i = 0; i < keyList.Count; i++)
            {
                double zOffset = this.PlatformWithOffset[keyList[i]];
                List<Polygon3D> polyList = new List<Polygon3D>();
                // m is the index of this platform's first patch, and it advances by parts[i] after
                // each platform.
                for (int j = 0; j < this.parts[i]; j++)
                {
                    foreach (var poly in GetElementCoord3D(elemLList[j + m], ptList, zList, count[j + m], count[j + 1 + m], zOffset)
                            .SurfaceList())
                    {
                        // Zero angles are removed and Sanitize may split the surface; each
                        // resulting point takes its z from the plane of the unsanitized surface,
                        // which is computed lazily and only when a piece exists.
                        var polydCln = Epsilon.WithValue(1e-20, () => PolygonSanitizer.RemoveZeroAngles((PolygonD)poly));
                        var normal = new Lazy<Plane3D>(() => poly.Plane());
                        foreach (var polyd in PolygonSanitizer.Sanitize(polydCln))
                        {
                            polyList.Add(new Polygon3D(polyd.PointList.Select(p => new Point3D(p, normal.Value.GetZ(p))).ToList()));
                        }
                    }
                }


                m += this.parts[i];
                this.TerrainMesh3D.Add(keyList[i], polyList);
            }
        }

        private ElementCoordinate2D Create2DMesh(PolygonD poly)
        {
            ElementCoordinate2D coord = this.MeshMethod.GenerateMesh(poly, this.ScaleFactor);
            // Every index from 0 to n-1 must be used by some element; if any index is unused, the
            // polygon is meshed again with TriangularMeshMethod.
            var allPt = new HashSet<int>(coord.Elements.SelectMany(i => i));
            var numCoordinates = coord.Coordinates.Count;
            for (int j = 0; j < numCoordinates; j++)
            {
                if (!allPt.Remove(j))
                {
                    coord = new TriangularMeshMethod().GenerateMesh(poly, this.ScaleFactor);
                    break;
                }
            }
            return coord;
        }

        private IEnumerable<PolygonD> CleanPolygon(PolygonD poly)
        {
            // ToList makes the lazy query run while the 1e-20 epsilon is in effect.
            return Epsilon.WithValue(1e-20, () =>
              poly.SplitOnSelfIntersections().SelectMany(p => p.SplitOnDuplicatePoints()).Select(p => p.ReturnCounterClockWise()).ToList());
        }

        /// <summary>
        /// Points that GroupPtList's comparer treats as equal, such as a vertex repeated across
        /// triangles or patches, are interpolated once and all receive the same z. The interpolated
        /// heights are matched to the unique points by position.
        /// </summary>
        private List<double> GetZList(List<PointD> ptList)
        {
            Dictionary<PointD, List<int>> ptDict = GroupPtList(ptList);

            List<PointD> uniquePt = ptDict.Keys.ToList();

            List<double> zUnique = this.GetZUniquePt(uniquePt);
            double[] zList = new double[ptList.Count];

            for (int i = 0; i < uniquePt.Count; i++)
            {
                double z = zUnique[i];
                List<int> pIndex = ptDict[uniquePt[i]];
                for (int j = 0; j < pIndex.Count; j++)
                {
                    zList[pIndex[j]] = z;
                }
            }

            return zList.ToList();
        }

        private List<double> GetZUniquePt(List<PointD> ptList)
        {
            // The grid step is fixed at 10 here and does not depend on MeshMethod.GetGridStep.
            return new DALSARIO.EW3D.EWEngine.Interpolation.InterpolateEngineRun(this.SurveyorPoints) { GridStep = 10, InterpolateTech = this.InterpolationTechnique }.Interpolate3DPoint(ptList);
        }

        #region Helper Methods

        /// <summary>
        /// Maps each point to every index where it occurs, and the first occurrence becomes the
        /// key: [A, B, A] gives A: [0, 2] and B: [1].
        /// </summary>
        internal static Dictionary<PointD, List<int>> GroupPtList(List<PointD> ptList)
        {
            Dictionary<PointD, List<int>> dictResult = new Dictionary<PointD, List<int>>(new PointDEqualityComparer(2));
            for (int i = 0; i < ptList.Count; i++)
            {
                if (!dictResult.ContainsKey(ptList[i]))
                {
                    dictResult[ptList[i]] = new List<int>();
                }
                dictResult[ptList[i]].Add(i);
            }

            return dictResult;
        }

        /// <summary>
        /// Builds one patch from the points startCount up to endCount, lowering each z by zOffset,
        /// so 12.5 with an offset of 0.3 becomes 12.2. Element indices are passed through
        /// unchanged, so they must be local to the patch, as TriangularMeshMethod produces them.
        /// </summary>
        private static ElementCoordinate3D GetElementCoord3D(List<Element> elemList, List<PointD> ptList,
            List<double> zList, int startCount, int endCount, double zOffset)
        {
            List<Point3D> ptNewList = new List<Point3D>();
            for (int i = startCount; i < endCount; i++)
            {
                ptNewList.Add(new Point3D(ptList[i].X, ptList[i].Y, zList[i] - zOffset));
            }

            return new ElementCoordinate3D { Coordinates = ptNewList, Elements = elemList };
        }

        #endregion Helper Methods
    }

    #endregion Helper Class
}
