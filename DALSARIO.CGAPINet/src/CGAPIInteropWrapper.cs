namespace DALSARIO.CGAPINet
{
    using DALSARIO.CGAPINet.AdvancedGeometry;
    using DALSARIO.Geometry;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.InteropServices;

    /// <summary>
    /// This is a C# wrapper for a geometry library written in C++.
    /// All data should be written in their specific native struct counterpart defined in this DLL
    /// and processed in the C++ library.
    /// </summary>

    public static partial class CGAPIInteropWrapper
    {
        /// <summary>
        /// Serialises calls into the native snap-rounding routine; only SegmentRounding takes this
        /// lock, so other native calls can still run concurrently with it.
        /// </summary>
        readonly static object _lock = new object();

        /// <summary>
        /// Separate lock so Interpolate calls queue only behind each other and never wait on snap
        /// rounding.
        /// </summary>
        static object _interpolationLock = new object();

        /// <summary>
        /// Removes the polygons with 0 points or 0 area.
        /// </summary>
        /// <param name="list"></param>
        static void RemoveInvalidPolygons(List<FaceInfo2> list)
        {
            RemoveInvalidPolygons<FaceInfo2>(list, f => f.Poly);
        }

        /// <summary>
        /// Removes the polygons with 0 points or 0 area.
        /// </summary>
        /// <param name="list"></param>
        static void RemoveInvalidPolygons(List<FaceInfo> list)
        {
            RemoveInvalidPolygons<FaceInfo>(list, f => f.face);
        }

        /// <summary>
        /// Removes the polygons with 0 points or 0 area.
        /// </summary>
        /// <param name="list"></param>
        public static void RemoveInvalidPolygons(List<PolygonD> list)
        {
            RemoveInvalidPolygons(list, f => f);
        }

        /// <summary>
        /// Iterates over a copy because removing from the list being enumerated would throw. A
        /// polygon is dropped when it has fewer than 3 points or its Area is exactly zero, so a
        /// degenerate triangle with collinear points is removed as well.
        /// </summary>
        static void RemoveInvalidPolygons<T>(List<T> list, System.Func<T, PolygonD> selector)
        {
            foreach (var item in new List<T>(list))
            {
                var currentPolygon = selector(item);

                if (currentPolygon.PointList.Count < 3 || currentPolygon.Area == 0)
                {
                    list.Remove(item);
                }
            }
        }

        static void CheckMesh(ElementCoordinate2D mesh)
        {
        }

        /// <summary>
        /// Overlays 2 meshes together, generating multiple faces with references to the source mesh ID.
        /// </summary>
        public static List<FaceInfo> MeshOverlay(ElementCoordinate2D mesh3D1, ElementCoordinate2D mesh3D2)
        {
            // Both meshes are marshalled into CoTaskMem buffers owned by this wrapper; they are
            // released with Free, not with a native free call.
            var m1 = MeshCgConvertor(mesh3D1);
            var m2 = MeshCgConvertor(mesh3D2);
            var faceOverlayInfo = CGAPIInterop.MeshOverlayComputation(ref m1, ref m2);
            // The result is copied into managed objects before the native overlay info is freed;
            // after FreeFaceOverlayInfo the pointers in faceOverlayInfo must not be read.
            var result = FaceInfoConverter(faceOverlayInfo);

            RemoveInvalidPolygons(result);

            CGAPIInterop.FreeFaceOverlayInfo(ref faceOverlayInfo);
            Free(m1);
            Free(m2);

            return result;
        }

        /// <summary>
        /// Performs overlay operations for a list of polygons.
        /// </summary>
        /// <param name="meshes"></param>
        /// <returns></returns>
        public static List<FaceInfo2> MeshOverlay(IEnumerable<ElementCoordinate2D> meshes)
        {
            var meshList = MeshCgListConverter(meshes);
            // MeshCgListConverter allocates one MeshCg per input mesh plus the outer array;
            // Free(meshList) walks the array to release each of them.
            var faceOverlayInfo = CGAPIInterop.MeshOverlayCompute(ref meshList);
            var result = FaceInfo2Converter(faceOverlayInfo);

            RemoveInvalidPolygons(result);

            Free(meshList);
            CGAPIInterop.FreeFaceOverlayInfo2(ref faceOverlayInfo);

            return result;
        }


        /// <summary>
        /// Overlays polygons onto a mesh. Only processes polygons and the overlapping faces will have a true value in the 
        /// <see cref="FaceInfo2"/> returned.
        /// </summary>
        /// <param name="mesh"></param>
        /// <param name="polygons"></param>
        /// <returns></returns>
        public static List<FaceInfo2> MeshOverlay(ElementCoordinate2D mesh, List<PolygonD> polygons)
        {
            var polylineCgList = PolygonConvertor(polygons);
            var m1 = MeshCgConvertor(mesh);

            var foi2 = CGAPIInterop.MeshOverlayComputeWithPolygons(ref m1, ref polylineCgList);

            // polygonOverlay is true, so each face's FaceIndexInfo is built by grouping keys
            // rather than by a plain key-to-value copy.
            var result = FaceInfo2Converter(foi2, true);

            Free(m1);
            Free(polylineCgList);
            CGAPIInterop.FreeFaceOverlayInfo2(ref foi2);

            return result;
        }

        /// <summary>
        /// Generates the corresponding enclosing faces of the input polygons. <br/>
        /// The faces each may contain a list of ID from the input polygons, indicating the faces are partially or fulled
        /// within the input polygons.
        /// </summary>
        /// <param name="polygons"></param>
        /// <returns></returns>
        public static List<FaceInfo2> GetFaces(List<PolygonD> polygons)
        {
            // DebugAssertion only builds throwaway lists of zero-area and self-intersecting
            // polygons; it neither throws nor changes the input.
            DebugAssertion(polygons);

            var polylineCgList = PolygonConvertor(polygons);
            var foi2 = CGAPIInterop.GetPolygonFaces(ref polylineCgList);

            // Input indexes are read only for this call, because only GetPolygonFaces sets
            // separateInputIndexRefs.
            var result = FaceInfo2Converter(foi2, true, true);

            Free(polylineCgList);
            CGAPIInterop.FreeFaceOverlayInfo2(ref foi2);

            return result;
        }


        /// <summary>
        /// Tests which polygons are overlapped with each other, returning a list of unique keyvalue-pairs that indicates the overlap.
        /// </summary>
        /// <param name="polygonDs"></param>
        /// <returns></returns>
        public static List<KeyValuePair<int, int>> OverlappedPolygons(params PolygonD[] polygonDs)
        {
            // The params array is copied to a list so both overloads share a single marshalling
            // path.
            return OverlappedPolygons(polygonDs.ToList());
        }

        /// <summary>
        /// Tests which polygons are overlapped with each other, returning a list of unique keyvalue-pairs that indicates the overlap.
        /// </summary>
        /// <param name="polygons"></param>
        /// <returns></returns>
        public static List<KeyValuePair<int, int>> OverlappedPolygons(List<PolygonD> polygons)
        {
            DebugAssertion(polygons);

            var intersect = PolygonListConvertor(polygons);

            // The returned pair list is allocated natively and must be released with NativeFree,
            // not Marshal.FreeCoTaskMem.
            var keyValuePairs = CGAPIInterop.PolygonBatchIntersectionTest(ref intersect);

            var result = KeyValuePairConvertor(keyValuePairs);

            Free(intersect);
            NativeFree(ref keyValuePairs);

            return result;
        }


        /// <summary>
        /// When UseAllSurveyorPoints is set, the caller's own list instance is returned and nothing
        /// is sent to the native library.
        /// </summary>
        public static List<Point3D> ClusterPoints(List<Point3D> surveyorPoints, ClusterPointData clusterPointData)
        {
            if (clusterPointData.UseAllSurveyorPoints)
            {
                // This is the same list object the caller passed in, not a copy.
                return surveyorPoints;
            }

            var pointCg3DList = Point3DConvertor(surveyorPoints);

            var result = CGAPIInterop.ClusterPointOperation(ref pointCg3DList, clusterPointData.GridSize);

            var output = Point3DCgConvertor(result);

            Free(pointCg3DList);
            CGAPIInterop.FreePoint3DList(ref result);

            // Point3DCgConvertor returns an array, so ToList produces a new list independent of
            // native memory that has already been freed.
            return output.ToList();
        }

        /// <summary>
        /// 2D points are lifted to z = 0, clustered in 3D and projected back, so any z the native
        /// side produces is discarded.
        /// </summary>
        public static List<PointD> ClusterPoints(List<PointD> surveyorPoints, ClusterPointData clusterPointData)
        {
            if (clusterPointData.UseAllSurveyorPoints)
            {
                return surveyorPoints;
            }

            var pointCg3DList = Point3DConvertor(surveyorPoints.Select(p => new Point3D(p, 0)).ToList());

            var result = CGAPIInterop.ClusterPointOperation(ref pointCg3DList, clusterPointData.GridSize);

            var output = Point3DCgConvertor(result).Select(p => p.ToPointD());

            Free(pointCg3DList);
            CGAPIInterop.FreePoint3DList(ref result);

            return output.ToList();
        }

        /// <summary>
        /// Performs a batch different on polygons against a master polygon
        /// The result is a list of polygons that are lies within the master polygon and outside all the other given polygon.
        /// The master and other polygons can be polygonHole
        /// </summary>
        /// <param name="masterPoly"></param>
        /// <param name="diffPolies"></param>
        /// <returns></returns>
        public static List<PolyHoles> BatchDifference(PolygonD masterPoly, params PolygonD[] diffPolies)
        {
            return BatchDifference(masterPoly, diffPolies.ToList());
        }


        /// <summary>
        /// Performs a batch different on polygons against a master polygon
        /// The result is a list of polygons that are lies within the master polygon and outside all the other given polygon
        /// </summary>
        /// <param name="masterPoly"></param>
        /// <param name="diffPolies"></param>
        /// <returns></returns>
        public static List<PolyHoles> BatchDifference(PolygonD masterPoly, List<PolygonD> diffPolies)
        {
            // Every plain polygon is wrapped as a PolyHoles with no holes so a single native
            // BatchDifference entry point serves all overloads.
            return BatchDifference(new PolyHoles(masterPoly), diffPolies.Select(diffPol => new PolyHoles(diffPol)).ToList());
        }


        /// <summary>
        /// Perform batch difference operation
        /// The result is a list of polygons that are lies within the master polygon and outside all the other given polygon
        /// The master and other polygons can be polygonHole
        /// </summary>
        /// <param name="masterPoly"></param>
        /// <param name="diffPolies"></param>
        /// <returns></returns>
        public static List<PolyHoles> BatchDifference(PolyHoles masterPoly, List<PolyHoles> diffPolies)
        {
            var polyHoleCg1 = PolygonConvertor(masterPoly);
            var polyHoleCgList = PolygonConvertor(diffPolies);

            // Output is natively allocated and released with FreePolyHolesList; the two inputs are
            // managed allocations and are released with Free.
            var result = CGAPIInterop.BatchDifference(ref polyHoleCg1, ref polyHoleCgList);

            // PolyHoleCgListConvertor drops results whose exterior has two or fewer distinct
            // points, so the returned list can be shorter than the native count.
            var output = PolyHoleCgListConvertor(result);

            Free(polyHoleCg1);
            Free(polyHoleCgList);
            CGAPIInterop.FreePolyHolesList(ref result);

            return output;
        }

        public static ElementCoordinate3D DelaunayTriangulation(List<Point3D> surveyorPoints, double gridSize)
        {
            // Every face returned by Triangulate is indexed as pol[0..2], which assumes the native
            // side returns triangles.
            var triConverter = new TriangleToMeshConverter(Triangulate(surveyorPoints, gridSize).Select(pol => new Plane3D(pol[0], pol[1], pol[2])).ToList());

            triConverter.Convert();

            return triConverter.ElementCoord;
        }

        static List<Polygon3D> Triangulate(List<Point3D> pts, double gridSize)
        {
            var pointCg3DList = Point3DConvertor(pts);
            var faceCgList = CGAPIInterop.DelaunayTriangulation(ref pointCg3DList, gridSize);
            var result = FaceCgConvertor(faceCgList);

            Free(pointCg3DList);
            CGAPIInterop.FreeFace3D(ref faceCgList);

            return result;
        }

        /// <summary>
        /// The default gridSize of 1e-20 is passed straight to the native triangulation.
        /// </summary>
        public static List<Polygon3D> DelaunayTriangulation_Polygon3D(Polygon3D pts, double gridSize = 1e-20)
        {
            var triangles = Triangulate(pts.PtList, gridSize).Select(pol => new Polygon3D(new Point3D[] { pol[0], pol[1], pol[2] })).ToList();
            // Projects the outline to 2D so triangles can be tested against it by their centroids.
            var polygonD = new PolygonD(pts.Select(a => a.ToPointD()).ToList());

            var result = new List<Polygon3D>();

            foreach (var tri in triangles)
            {
                // Keeps a triangle only when its 2D centroid lies inside the outline. This drops
                // triangles that fill concavities of the convex triangulation; a triangle whose
                // centroid sits exactly on the boundary depends on Contains.
                if (polygonD.Contains(((PolygonD)tri).Centroid))
                {
                    result.Add(tri);
                }
            }

            return result;
        }

        public static List<Plane3D> DelaunayTriangulation_Plane3D(List<Point3D> pts, double gridSize = 1e-20)
        {
            return Triangulate(pts, gridSize).Select(pol => new Plane3D(pol[0], pol[1], pol[2])).ToList();
        }

        /// <summary>
        /// Clever writing for computing a intersection of terrain triangles against platforms
        /// </summary>
        /// <param name="terrainPts"></param>
        /// <param name="terrainLines"></param>
        /// <param name="platforms"></param>
        /// <returns></returns>
        internal static List<Polygon3D> ComputeIntersection(List<Point3D> terrainPts, List<EdgeIndex> terrainLines, List<PolygonD> platforms)
        {
            var faceList = PolygonListConvertor(platforms);
            var pointCgList = Point3DConvertor(terrainPts);
            var edgeIndexList = EdgeConvertor(terrainLines);
            // Terrain edges are passed as index pairs into terrainPts, so the edge indices must
            // stay valid for that point list.
            var result = CGAPIInterop.ComputeIntersection(ref pointCgList, ref edgeIndexList, ref faceList);

            var output = FaceCgConvertor(result);

            Free(edgeIndexList);
            Free(faceList);
            Free(pointCgList);
            CGAPIInterop.FreeFace3D(ref result);

            return output;
        }

        internal static List<Polygon3D> ComputePolySetOpArr(List<Point3D> terrainPts, List<EdgeIndex> terrainLines, List<PolygonD> platforms, PolyOp polyOp)
        {
            var faceList = PolygonListConvertor(platforms);
            var pointCgList = Point3DConvertor(terrainPts);
            var edgeIndexList = EdgeConvertor(terrainLines);
            var result = CGAPIInterop.ComputePolySetOpArr(ref pointCgList, ref edgeIndexList, ref faceList, polyOp);

            var output = FaceCgConvertor(result);

            Free(edgeIndexList);
            Free(faceList);
            Free(pointCgList);
            CGAPIInterop.FreeFace3D(ref result);

            return output;
        }

        /// <summary>
        /// Compute overlay meshes
        /// </summary>
        /// <param name="terrainPts"></param>
        /// <param name="terrainLines"></param>
        /// <param name="platforms"></param>
        /// <returns></returns>
        internal static List<List<Polygon3D>> ComputeOverlayMesh(List<Point3D> terrainPts, List<EdgeIndex> terrainLines, List<PolygonD> platforms)
        {
            var faceList = PolygonListConvertor(platforms);
            var pointCgList = Point3DConvertor(terrainPts);
            var edgeIndexList = EdgeConvertor(terrainLines);
            // Returns a jagged list, which is why it is released with FreeFaceJagged3D rather than
            // FreeFace3D.
            var result = CGAPIInterop.ComputeOverlayMesh(ref pointCgList, ref edgeIndexList, ref faceList);

            var output = FaceCgConvertor(result);

            Free(edgeIndexList);
            Free(faceList);
            Free(pointCgList);
            CGAPIInterop.FreeFaceJagged3D(ref result);

            return output;
        }

        /// <summary>
        /// XOR the mesh with the polygons
        /// </summary>
        /// <param name="terrainPts"></param>
        /// <param name="terrainLines"></param>
        /// <param name="platforms"></param>
        /// <returns></returns>
        internal static List<Polygon3D> ComputeXor(List<Point3D> terrainPts, List<EdgeIndex> terrainLines, List<PolygonD> platforms)
        {
            var faceList = PolygonListConvertor(platforms);
            var pointCgList = Point3DConvertor(terrainPts);
            var edgeIndexList = EdgeConvertor(terrainLines);
            var result = CGAPIInterop.ComputeXOR(ref pointCgList, ref edgeIndexList, ref faceList);

            var output = FaceCgConvertor(result);

            Free(edgeIndexList);
            Free(faceList);
            Free(pointCgList);
            CGAPIInterop.FreeFace3D(ref result);

            return output;
        }

        /// <summary>
        /// Performs polygon clipping operation on the two PolyHoleCg.
        /// This will ignore holes and only use the Exterior points.
        /// </summary>
        /// <param name="polyHole1"></param>
        /// <param name="polyHole2"></param>
        /// <param name="polyOp"></param>
        /// <returns></returns>
        public static List<PolyHoles> PolygonBoolean(PolyHoles polyHole1, PolyHoles polyHole2, PolyOp polyOp)
        {
            var polyHoleCg1 = PolygonConvertor(polyHole1);
            var polyHoleCg2 = PolygonConvertor(polyHole2);
            // The result struct is created empty and filled by the native call through ref, unlike
            // the other calls, which return their result.
            var result = new PolyHoleCgList();
            CGAPIInterop.PolyBoolOp(ref polyHoleCg1, ref polyHoleCg2, polyOp, ref result);

            var output = PolyHoleCgListConvertor(result);

            Free(polyHoleCg1);
            Free(polyHoleCg2);
            CGAPIInterop.FreePolyHolesList(ref result);

            return output;
        }

        /// <summary>
        /// Performs XOR operation against a grid with given inner holes
        /// </summary>
        /// <param name="meshPts"></param>
        /// <param name="meshLines"></param>
        /// <param name="innerHoles"></param>
        /// <returns></returns>
        internal static List<PolyHoles> PolygonXor(List<PointD> meshPts, List<EdgeIndex> meshLines, params PolygonD[] innerHoles)
        {
            return PolygonXor(meshPts, meshLines, innerHoles.ToList());
        }


        /// <summary>
        /// Performs XOR operation against a grid with given inner holes
        /// </summary>
        /// <param name="meshPts"></param>
        /// <param name="meshLines"></param>
        /// <param name="innerHoles"></param>
        /// <returns></returns>
        internal static List<PolyHoles> PolygonXor(List<PointD> meshPts, List<EdgeIndex> meshLines, List<PolygonD> innerHoles)
        {
            var faceList = PolygonListConvertor(innerHoles);
            var pointList = PointDConvertor(meshPts);
            var edgeIndexList = EdgeConvertor(meshLines);

            // The grid is 2D here, so the output is polygons with holes rather than 3D faces.
            var result = CGAPIInterop.ComputeXOR2D(ref pointList, ref edgeIndexList, ref faceList);

            var output = PolyHoleCgListConvertor(result);

            Free(faceList);
            Free(pointList);
            Free(edgeIndexList);
            CGAPIInterop.FreePolyHolesList(ref result);

            return output;
        }


        /// <summary>
        /// Performs a union operation between polygons.
        /// </summary>
        /// <param name="poly"></param>
        /// <returns></returns>
        public static List<PolyHoles> PolygonUnion(params PolygonD[] poly)
        {
            return PolygonUnion(poly.ToList());
        }

        /// <summary>
        /// Performs a union operation between polygons.
        /// </summary>
        /// <param name="poly"></param>
        /// <returns></returns>
        public static List<PolyHoles> PolygonUnion(List<PolygonD> poly)
        {
            DebugAssertion(poly);

            PolylineCgList polylineCgList = PolygonConvertor(poly);

            var result = new PolyHoleCgList();
            CGAPIInterop.PolygonUnion(ref polylineCgList, ref result);

            var output = PolyHoleCgListConvertor(result);

            Free(polylineCgList);
            CGAPIInterop.FreePolyHolesList(ref result);
            return output;
        }

        static void DebugAssertion(List<PolygonD> poly)
        {
            // The second assignment replaces the first, so the zero-area list is never kept;
            // neither list is used.
            var s = poly.Where(pol => pol.Area == 0).ToList();
            s = poly.Where(pol => pol.IsSelfIntersect()).ToList();
        }

        public static bool AllPointsUnique(PolygonD poly)
        {
            // Compares the distinct point count with PCount; a single repeated vertex makes this
            // false.
            return poly.ToHashSet().Count == poly.PCount;
        }


        public static List<TriangleD> CreateMeshCDT(params PolygonD[] polygonDs)
        {
            return CreateMeshCDT(polygonDs.ToList());
        }

        public static List<TriangleD> CreateMeshCDT(List<PolygonD> polygons)
        {
            // Input is sanitised and oriented counter-clockwise before constrained Delaunay
            // meshing. PolygonConvertor2 marshals the result as FaceCg structs, not PolylineCg.
            var p = PolygonSanitizer.GetCounterClockwise(PolygonSanitizer.Sanitize(polygons).ToList()).ToList();
            DebugAssertion(p);

            var polylineCgList = PolygonConvertor2(p);

            // No need to perform a deep copy here as its scope is only used as a parameter.
            var faceCgList = CGAPIInterop.MeshPolygonCDT(ref polylineCgList);

            var output = PolygonListConvertor(faceCgList);

            // Zero-area triangles are removed before construction, because each remaining face is
            // read as exactly three corners tri[0..2].
            RemoveInvalidPolygons(output);

            Free(polylineCgList);
            CGAPIInterop.FreeFace(ref faceCgList);

            return output.Select(tri => new TriangleD(tri[0], tri[1], tri[2])).ToList();
        }

        static void CheckForZeroLine(List<LineD> lines)
        {
            for (int i = 0; i < lines.Count; i++)
            {
            }
        }

        public static List<List<PointD>> SegmentRounding(SnapRoundingOption snapRoundingOption, List<LineD> lines)
        {
            EdgeCgList edgeCgList = EdgeConvertor(lines);
            PolylineCgList polylineCgList;

            // Only the native snap-rounding call is inside the lock; marshalling and conversion
            // run outside it.
            lock (_lock)
            {
                polylineCgList = CGAPIInterop.SnapRoundSegments(snapRoundingOption, ref edgeCgList);
            }

            var output = PolygonCgConvertor(polylineCgList);

            Free(edgeCgList);
            CGAPIInterop.FreePolylineList(ref polylineCgList);

            return output;
        }

        /// <summary>
        /// Given a list of lines, generate and overlay all the corresponding faces.
        /// </summary>
        /// <param name="lines"></param>
        /// <returns></returns>
        public static List<PolygonD> FaceGeneration(List<LineD> lines)
        {
            // Default snap-rounding options are fixed here; the meaning of the arguments depends
            // on the SnapRoundingOption constructor.
            return FaceGeneration(new SnapRoundingOption(100.0, false, false, 1), lines);
        }

        /// <summary>
        /// Given a list of lines, generate and overlay all the corresponding faces while performing snap rounding.
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="snapRound"></param>
        /// <returns></returns>
        public static List<PolygonD> FaceGeneration(SnapRoundingOption snapRound, List<LineD> lines)
        {
            // Zero-length lines are filtered out before marshalling, so degenerate edges never
            // reach face generation.
            EdgeCgList edgeCgList = EdgeConvertor(lines.Where(line => line.Length != 0).ToList());

            // The stopwatch only measures the native call; its elapsed time is never read.
            Stopwatch s = new Stopwatch();

            s.Start();
            FaceCgList faceCgList = CGAPIInterop.FaceGeneration(snapRound, ref edgeCgList);
            s.Stop();

            var output = PolygonListConvertor(faceCgList);

            RemoveInvalidPolygons(output);

            Free(edgeCgList);
            CGAPIInterop.FreeFace(ref faceCgList);

            return output;
        }

        /// <summary>
        /// Given a list of lines, generate the corresponding faces.
        /// Any adjacent small lines will be replaced with a straight live and the short lines are not shown.
        /// NOTE: This should not be used to generate faces that are supposed to be partitioned.
        /// </summary>
        /// <param name="lines"></param>
        /// <returns></returns>
        public static List<PolygonD> FaceGeneration2(List<LineD> lines)
        {
            // Zero-length lines are filtered out here as well. This variant takes no snap-rounding
            // option.
            EdgeCgList edgeCgList = EdgeConvertor(lines.Where(line => line.Length != 0).ToList());
            FaceCgList faceCgList = CGAPIInterop.FaceGeneration2(ref edgeCgList);

            var output = PolygonListConvertor(faceCgList);

            RemoveInvalidPolygons(output);

            Free(edgeCgList);
            CGAPIInterop.FreeFace(ref faceCgList);

            return output;
        }

        public static List<List<Polygon3D>> OverlayCompute(List<Point3D> surveyorPoints, List<List<PointD>> ptList, double gridSize)
        {
            var pointCg3DList = Point3DConvertor(surveyorPoints);

            var faceList = PolygonListConvertor(ptList);

            // Each inner point list is one polygon; the result is one face list per input polygon,
            // read as a jagged list.
            var result = CGAPIInterop.ComputeOverlay2(ref pointCg3DList, ref faceList, gridSize);

            var output = FaceCgConvertor(result);
            Free(pointCg3DList);
            Free(faceList);
            CGAPIInterop.FreeFaceJagged3D(ref result);

            return output;
        }

        public static List<Polygon3D> OverlayCompute(List<Point3D> surveyorPoints, List<PointD> ptList, double gridSize)
        {
            var pointCg3DList = Point3DConvertor(surveyorPoints);

            var faceList = PolygonConvertor(ptList);

            var result = CGAPIInterop.ComputeOverlay(ref pointCg3DList, ref faceList, gridSize);

            var output = FaceCgConvertor(result);

            Free(pointCg3DList);
            Free(faceList);
            CGAPIInterop.FreeFace3D(ref result);

            return output;
        }

        public static List<List<PolygonD>> PolygonOptimalConvexApproximation(IEnumerable<PolygonD> polygons)
        {
            var polyList = polygons.ToList();
            var poly = PolygonConvertor(polyList);

            var result = CGAPIInterop.GetOptimalConvexApproximation(ref poly);

            var output = PolygonPartitionListConverter(result);

            Free(poly);
            CGAPIInterop.FreePolygonPartitionList(ref result);

            // Degenerate pieces are removed after native memory is freed, which is fine because
            // output holds only managed copies.
            output.ForEach(p => RemoveInvalidPolygons(p));

            return output;
        }


        private static List<List<PolygonD>> PolygonPartitionListConverter(PolygonPartitionList polygonPartitionList)
        {
            var polyCounts = new int[polygonPartitionList.input_count];
            // input_partition_count holds one int per input polygon, giving how many consecutive
            // partitions belong to it.
            Marshal.Copy(polygonPartitionList.input_partition_count, polyCounts, 0, polygonPartitionList.input_count);

            List<List<PolygonD>> output = new List<List<PolygonD>>(polyCounts.Length);

            var partitions = PolygonListConvertor(polygonPartitionList.partitions);
            int i = 0;
            // Partitions are stored flat. For example, counts [2, 3] take pieces 0–1 for the first
            // input and 2–4 for the second; i is the running offset.
            for (int j = 0; j < polyCounts.Length; j++)
            {
                var subPartition = partitions.Skip(i).Take(polyCounts[j]).ToList();
                output.Add(subPartition);
                i += polyCounts[j];
            }

            return output;
        }

        /// <summary>
        /// Given a mxn matrix, compute the solution of the matrix using simplex method
        /// </summary>
        /// <param name="f">n Linear objecting matrix</param>
        /// <param name="eq">m by n array for the equality linear constraint</param>
        /// <param name="eqv">n array for the equality linear constraint</param>
        /// <param name="ineq">m by n array for the inequality linear constraint</param>
        /// <param name="ineqv">n array for the inequality linear constraint</param>
        /// <param name="l">n array of lower bound for solution set</param>
        /// <param name="u">n array of upper bound for solution set</param>
        /// <returns></returns>
        public static LinearProgrammingOutput SolveLinearProgram(double[] f, double[,] eq, double[] eqv,
                                                                 double[,] ineq, double[] ineqv, double[] l, double[] u)
        {
            var fCg = DoubleCgConvertor(f);
            var eqCg = DoubleCgMatrixConvertor(eq);
            var eqvCg = DoubleCgConvertor(eqv);
            var ineqCg = DoubleCgMatrixConvertor(ineq);
            var ineqvCg = DoubleCgConvertor(ineqv);
            var lCg = DoubleCgConvertor(l);
            var uCg = DoubleCgConvertor(u);

            var linearProgramResult = CGAPIInterop.LinearProgramSolve(ref fCg, ref eqCg, ref eqvCg,
                                                                      ref ineqCg, ref ineqvCg, ref lCg, ref uCg);

            // Only native state 3 is treated as Optimal; every other code, including failures, is
            // reported as Infeasible.
            var state = linearProgramResult.state == 3 ? LinearProgrammingOutput.State.Optimal : LinearProgrammingOutput.State.Infeasible;
            var output = new LinearProgrammingOutput(state, linearProgramResult.value, DoubleCgConvertor(linearProgramResult.values).ToArray());

            // The solution vector came from native code, so it goes through the native free; the
            // inputs below were allocated with CoTaskMem.
            NativeFree(ref linearProgramResult.values);
            // fCg and the other vectors were allocated here with AllocCoTaskMem and go back to it.
            Marshal.FreeCoTaskMem(fCg.doubles);
            Free(eqCg);
            Marshal.FreeCoTaskMem(eqvCg.doubles);
            Free(ineqCg);
            Marshal.FreeCoTaskMem(ineqvCg.doubles);
            Marshal.FreeCoTaskMem(lCg.doubles);
            Marshal.FreeCoTaskMem(uCg.doubles);

            return output;
        }

        public static ElementCoordinate2D GenPolyWithOpening(double gridStep, PolyHoles polyHole)
        {
            PolyHoleCg polyHoleCg = PolygonConvertor(polyHole);
            var result = CGAPIInterop.GenPolyWithOpening(gridStep, ref polyHoleCg);
            // The input is freed before conversion because only the native result is read from
            // here on.
            Free(polyHoleCg);

            // The native mesh is 3D; z is dropped when points are cast to PointD.
            var output = MeshCgConvertor2D(result);

            CGAPIInterop.FreeMeshCg(ref result);

            return output;
        }

        public static ElementCoordinate3D Gen3DSurface(double gridStep, IEnumerable<Point3D> data, InterpolationTechnique tech)
        {
            PointCg3DList pointCg3DList = Point3DConvertor(data.ToList());

            var result = CGAPIInterop.Gen3DSurface(gridStep, ref pointCg3DList, tech);
            Free(pointCg3DList);

            var output = MeshCgConvertor3D(result);

            CGAPIInterop.FreeMeshCg(ref result);

            return output;
        }


        public static ElementCoordinate3D Gen3DSurfaceWithOpening(double gridStep, IEnumerable<Point3D> data, InterpolationTechnique tech, PolyHoles polyHole)
        {
            var pointCg3DList = Point3DConvertor(data.ToList());
            var polyHoleCg = PolygonConvertor(polyHole);

            var result = CGAPIInterop.Gen3DSurfaceWithOpening(gridStep, ref pointCg3DList, ref polyHoleCg, tech);

            Free(pointCg3DList);
            Free(polyHoleCg);
            var output = MeshCgConvertor3D(result);

            CGAPIInterop.FreeMeshCg(ref result);

            return output;
        }

        public static List<double> Interpolate(IEnumerable<Point3D> data, List<PointD> query, InterpolationTechnique tech)
        {
            // The whole call, including marshalling and conversion, runs under the interpolation
            // lock.
            lock (_interpolationLock)
            {
                var pointCg3DList = Point3DConvertor(data.ToList());
                var pointCgList = PointDConvertor(query);

                var result = CGAPIInterop.Interpolate(ref pointCg3DList, tech, ref pointCgList);

                Free(pointCg3DList);
                Free(pointCgList);
                var output = DoubleCgConvertor(result);
                NativeFree(ref result);

                return output;
            }
        }

        public static ElementCoordinate3D ConvexHull(IEnumerable<Point3D> data, out double volume)
        {
            var pointCg3DList = Point3DConvertor(data.ToList());

            ElementCgList element = CGAPIInterop.ConvexHull(ref pointCg3DList, out volume);

            Free(pointCg3DList);

            ElementCoordinate3D output = new ElementCoordinate3D();
            // Coordinates are the caller's input points rather than points returned from native
            // code, so the element indices refer to positions in data.
            output.Coordinates = data.ToList();
            output.Elements = new List<Element>(ElementConvertor(element));

            // The element list is freed natively; it is passed by value to the wrapper.
            NativeFree(element);

            return output;
        }

        public static List<PointD> ConvexHull(IEnumerable<PointD> data, out double area)
        {
            var pointCgList = PointDConvertor(data.ToList());

            PointCgList polyline = CGAPIInterop.ConvexHullD(ref pointCgList, out area);

            Free(pointCgList);

            // The native PointCgList is reshaped into a PolylineCg so the shared converter can
            // read it, which also removes consecutive duplicates and a closing repeat.
            var output = PolygonCgConvertor(new PolylineCg() { num_points = polyline.num_points, points = polyline.points }).ToList();

            NativeFree(ref polyline);

            return output;
        }

        public static List<PolyHoles> CutPolygon(PolyHoles input, LineD cut, bool leftSide)
        {
            var polyHoleCg = PolygonConvertor(input);

            // This buffer is filled but never passed to ClipPolygon, which receives c by ref
            // instead; the buffer only lives until it is freed below.
            IntPtr cutp = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(EdgeCg)));

            EdgeCg c = new EdgeCg();
            c.first_point.x = cut.StartPoint.X;
            c.first_point.y = cut.StartPoint.Y;
            c.second_point.x = cut.EndPoint.X;
            c.second_point.y = cut.EndPoint.Y;

            Marshal.StructureToPtr(c, cutp, false);

            var result = CGAPIInterop.ClipPolygon(ref polyHoleCg, ref c, leftSide);

            Free(polyHoleCg);

            Marshal.FreeCoTaskMem(cutp);

            var output = PolyHoleCgListConvertor(result);

            NativeFree(result);

            return output;
        }

        public static List<KeyValuePair<int, int>> GroupPolygonIntoNonOverlappingParts(List<PolygonD> polygons)
        {
            PolylineCgList polylineCgList = PolygonConvertor(polygons.ToList());

            var result = CGAPIInterop.GetNonOverlappingPolygonGroups(ref polylineCgList);

            var output = KeyValuePairConvertor(result);

            // Both the marshalled input and the native result are freed here.
            Free(polylineCgList);
            NativeFree(ref result);

            return output;
        }

        public static PolygonD ConnectHoles(PolyHoles poly)
        {
            var polyHoleCg = PolygonConvertor(poly);

            var result = CGAPIInterop.ConnectHoles(ref polyHoleCg);
            // The result is read through a PolylineCg view before NativeFree releases it.
            var output = new PolygonD(PolygonCgConvertor(new PolylineCg() { num_points = result.num_points, points = result.points }).ToList());

            Free(polyHoleCg);
            NativeFree(ref result);

            return output;
        }
    }
}
