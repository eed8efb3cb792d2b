/*
 * Computes as-built cut and fill between a comparison surface and a base surface, both for the
 * whole surface and within each boundary profile. Compute slices both triangle meshes by the
 * boundary polygons through the native wrapper and sorts the resulting 3D pieces into per-boundary
 * lists. It then triangulates each list and overlays the two meshes of every boundary in 2D
 * projection to build polyhedra. A separate overlay of the full original meshes forms the total.
 * Result pairs the total with the per-boundary map and writes both to a binary stream in a fixed
 * order.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.Controller;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.EW3D.EWEngine.PolyHedronCompute
{
    public class AsBuiltConstructionComputation
    {
        /// <summary>
        /// 待对比表面Mesh
        /// </summary>
        public ElementCoordinate3D ComparisonSurfaceMesh { get; }

        /// <summary>
        /// 基准基地Mesh
        /// </summary>
        public ElementCoordinate3D BaseSurfaceMesh { get; }

        public List<BoundaryTopSoil> Boundary { get; }

        /// <summary>
        /// 实例化对象
        /// </summary>
        /// <param name="comparisonSurfaceMesh">待对比表面Mesh</param>
        /// <param name="baseSurfaceMesh">基准基地Mesh</param>
        /// <param name="boundaryTopSoil">区域边界</param>
        public AsBuiltConstructionComputation(ElementCoordinate3D comparisonSurfaceMesh,
            ElementCoordinate3D baseSurfaceMesh, List<BoundaryTopSoil> boundaryTopSoil)
        {
            ComparisonSurfaceMesh = comparisonSurfaceMesh;
            BaseSurfaceMesh = baseSurfaceMesh;
            Boundary = boundaryTopSoil;
        }

        public Result Compute()
        {
            // Any boundary with a nonzero top-soil depth makes the whole computation fail before
            // any geometry work, so only zero-depth boundaries reach the code below.
            if (Boundary.Any(bb => bb.TopSoil != 0d))
                throw new NotImplementedException("As Built doesn't support top soil yet");

            #region Overlay
            var mesh = new MeshAuxilaryMethod(ComparisonSurfaceMesh);
            // The mesh's edge index pairs go to the native intersection together with its
            // coordinates, and the call returns 3D polygons cut from the surface along the
            // boundary profiles.
            var ijs = mesh.FindEdgeIndex();
            List<PolygonD> boundaries = Boundary.Select(bb => bb.Profile).ToList();
            List<Polygon3D> intersectionPolyOnSurface = CGAPIInteropWrapper.ComputeIntersection(ComparisonSurfaceMesh.Coordinates, ijs, boundaries);

            // Each boundary profile maps to two lists: Item1 holds pieces cut from the comparison
            // surface and Item2 holds pieces cut from the base surface. Every profile is seeded
            // first, so the indexer lookups and the final loop find an entry even when nothing
            // falls inside it.
            Dictionary<PolygonD, Tuple<List<Polygon3D>, List<Polygon3D>>> intersectionPolygons =
                new Dictionary<PolygonD, Tuple<List<Polygon3D>, List<Polygon3D>>>();

            foreach (PolygonD polygon in boundaries)
            {
                intersectionPolygons.Add(polygon, new Tuple<List<Polygon3D>, List<Polygon3D>>(new List<Polygon3D>(), new List<Polygon3D>()));
            }

            // The seed dictionary is filled in place and returned from each step, so the value
            // Aggregate yields is that same object and can be dropped. A piece that lies inside
            // several overlapping profiles is added to each of them.
            intersectionPolyOnSurface.Aggregate(intersectionPolygons, (dictionary, d) =>
            {
                foreach (PolygonD polygon in boundaries)
                {
                    if(!polygon.Contains((PolygonD)d)) continue;

                    // Duplicate points, as judged by Point3D2DComparer(8), are removed. A piece
                    // left with fewer than three points cannot form a polygon and is skipped.
                    List<Point3D> filteredPolygonPoints = d.Distinct(new Point3D2DComparer(8)).ToList();
                    if(filteredPolygonPoints.Count < 3) continue;

                    dictionary[polygon].Item1.Add(new Polygon3D(filteredPolygonPoints));
                }

                return dictionary;
            });
            #endregion

            #region Bottom

            var mesh2 = new MeshAuxilaryMethod(BaseSurfaceMesh);
            var ijs2 = mesh2.FindEdgeIndex();
            List<Polygon3D> intersectionPolyOnBase = CGAPIInteropWrapper.ComputeIntersection(BaseSurfaceMesh.Coordinates, ijs2, boundaries);

            // Depths are built in the same order as boundaries, so topSoilDepths[i] belongs to
            // boundaries[i].
            var topSoilDepths = Boundary.Select(bb => bb.TopSoil).ToList();

            intersectionPolyOnBase.Aggregate(intersectionPolygons, (dictionary, d) =>
            {
                for (var i = 0; i < boundaries.Count; i++)
                {
                    PolygonD polygon = boundaries[i];
                    if(!polygon.Contains((PolygonD)d)) continue;

                    // Each base point is lowered by its boundary's top-soil depth. Because of the
                    // check at the start of Compute, that depth is zero here, so the points keep
                    // their Z.
                    List<Point3D> filteredPolygonPoints = d.Distinct(new Point3D2DComparer(8)).Select(p => new Point3D(p.X, p.Y, p.Z - topSoilDepths[i])).ToList();
                    if(filteredPolygonPoints.Count < 3) continue;

                    dictionary[polygon].Item2.Add(new Polygon3D(filteredPolygonPoints));
                }

                return dictionary;
            });
            #endregion

            var result = new Dictionary<PolygonD, AsBuiltResultNative>();

            foreach (var kvp in intersectionPolygons)
            {
                // Each boundary's separate pieces become one triangle mesh per surface, so
                // ComputeMeshOverlay can match triangle indices between the two.
                ConstructMeshCDT3DProjected2D comparisonMesh = new ConstructMeshCDT3DProjected2D(kvp.Value.Item1);
                comparisonMesh.Compute();

                ConstructMeshCDT3DProjected2D baseMesh = new ConstructMeshCDT3DProjected2D(kvp.Value.Item2);
                baseMesh.Compute();

                var res = ComputeMeshOverlay(comparisonMesh.ElementCoord, baseMesh.ElementCoord);

                result.Add(kvp.Key, res);
            }

            // The total overlays the full original meshes without regard to the boundaries, so it
            // also covers areas outside every profile.
            return new Result(ComputeMeshOverlay(ComparisonSurfaceMesh, BaseSurfaceMesh), result);
        }
        
        #region Mesh Overlay

        private static AsBuiltResultNative ComputeMeshOverlay(ElementCoordinate3D comparisonSurface,
            ElementCoordinate3D baseSurface)
        {
            // The overlay works on the 2D projections. Each returned face carries the index of the
            // triangle it falls in on each mesh, or -1 when it lies outside that mesh. Only faces
            // covered by both meshes are kept, because a polyhedron needs both planes.
            var faceInfos = CGAPIInteropWrapper.MeshOverlay((ElementCoordinate2D)comparisonSurface, (ElementCoordinate2D)baseSurface)
                .Where(faceIndex => !(faceIndex.index1 == -1) && !(faceIndex.index2 == -1)).ToList();

            List<PolyHedron> polyHedrons = new List<PolyHedron>();
            double volume = 0;
            foreach (FaceInfo faceInfo in faceInfos)
            {
                var plan1 = comparisonSurface.GetTriangle(faceInfo.index1);
                var plan2 = baseSurface.GetTriangle(faceInfo.index2);
                // Duplicate face points, as judged by PointDEqualityComparer(3), are dropped
                // before the polygon is built.
                PolygonD intermidiatePolygon = new PolygonD(faceInfo.face.Distinct(new DALSARIO.Geometry.PointDEqualityComparer(3)).ToList());

                volume += intermidiatePolygon.Area;

                // The face is passed with the comparison triangle first and the base triangle
                // second. AsBuiltResultNative later reads the sign of each polyhedron's volume to
                // sort it into cut or fill.
                polyHedrons.AddRange(PolyHedronHelper.GeneratePolyHedrons(intermidiatePolygon, plan1, plan2));
            }

            return new AsBuiltResultNative(polyHedrons);
        }
        #endregion

        public class BoundaryTopSoil
        {
            public PolygonD Profile { get; }

            public double TopSoil { get; }

            public BoundaryTopSoil(PolygonD profile, double topSoil)
            {
                Profile = profile;
                TopSoil = topSoil;
            }
        }

        /// <summary>
        /// Holds the whole-surface result in Total and one result for each boundary profile.
        /// </summary>
        public class Result: IMESSerialize
        {
            public AsBuiltResultNative Total { get; }
            public Dictionary<PolygonD, AsBuiltResultNative> Boundary { get; private set; }

            /// <summary>
            /// The parameterless constructor creates an empty Total because Total has no setter, so
            /// Deserialize fills that existing instance.
            /// </summary>
            public Result() : this(new AsBuiltResultNative(), new Dictionary<PolygonD, AsBuiltResultNative>())
            {

            }

            public Result(AsBuiltResultNative total, Dictionary<PolygonD, AsBuiltResultNative> boundary)
            {
                Total = total;
                Boundary = boundary;
            }

            /// <summary>
            /// The write order (version, then Total, then the boundary map) must match Deserialize.
            /// </summary>
            public void Serialize(BinaryWriter writer)
            {
                int version = 1;
                writer.Write(version);
                Total.Serialize(writer);

                SerializeHelper.SerializeWithTypes(Boundary, writer);
            }

            public void Deserialize(BinaryReader reader)
            {
                // The version number is read and discarded, so every stream is read with the
                // single layout that Serialize writes.
                reader.ReadInt32();
                Total.Deserialize(reader);
                Boundary = SerializeHelper.DeserializeWithTypes<PolygonD, AsBuiltResultNative>(reader);
            }
        }
    }
}
