/*
 * Builds Civil 3D TIN surfaces from the project's earthworks platforms and slopes, and rebuilds
 * the project's platform list from one chosen Civil 3D surface. SyncToC3D first erases surfaces
 * whose names carry one of the three prefixes, in its own write. It then triangulates the platform
 * polygons, merges the triangles into a temporary PolyFaceMesh, and adds that mesh to a new
 * TinSurface. Computed slope results are used when available, and native platforms otherwise.
 * Problems found along the way, such as a surface that fails to rebuild or a low area match, are
 * added to GetActionMessages. SyncFromC3D goes the other way, turning the triangles of the mapped
 * surface back into platforms.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using DALSARIO.CGAPINet;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Result;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Data;
using DALSARIO.Utilities.Extension;
using Platform = DALSARIO.EW3D.Data.Entities.Platform;
using Project = DALSARIO.MiTS.Data.Project;

namespace DALSARIO.Civil3DIntegrator
{
    public class PlatformSync : ACADTransaction, ICivilIndividualTypeSync, ICADIndividualTypeSync
    {
        /// <summary>
        /// Project whose earthworks platforms, boundaries, parameters and slope results are read
        /// here, and whose platform list SyncFromC3D replaces.
        /// </summary>
        private readonly Project _proj;
        /// <summary>
        /// Mapping settings: sync mode, surface layout, area tolerance in percent, and the surface
        /// to read back in SyncFromC3D.
        /// </summary>
        private readonly PlatformMapping _platformMapping;

        public PlatformSync(Project proj, PlatformMapping platformMapping, Database database, CivilDocument civilDocument) : base(database, civilDocument)
        {
            _proj = proj;
            _platformMapping = platformMapping;
            // The message list is created once here and is not cleared by either sync method, so
            // messages from repeated calls build up.
            GetActionMessages = new List<VerificationOutput>();
        }

        public void SyncToC3D()
        {
            // Both directions do nothing unless the mapping mode is Civil.
            if (_platformMapping.Mode != SyncMode.Civil) return;

            // Previous surfaces carrying the DALSARIO prefixes are erased in a separate write
            // before new ones are built, so names created by TinSurface.Create do not collide with
            // the old ones.
            Write(ClearExistingSurfaces);
            Write(ts =>
            {
                // New meshes are appended to model space, so the block table record is opened for
                // write.
                var bt = (BlockTable)ts.GetObject(ACADDatabase.BlockTableId, OpenMode.ForRead);
                var btr = (BlockTableRecord)ts.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                List<TinSurface> tinSurfaces;
                // IndividualSurface gives one surface per platform, or one per road mark, plus a
                // slope surface. Any other type builds the combined surfaces and also checks their
                // area.
                if (_platformMapping.PlatformSyncType == PlatformSyncType.IndividualSurface)
                {
                    tinSurfaces = _proj.EarthWorks.Results.Slopes.IsAvailable ? ConstructTinSurfacesResult(_proj.EarthWorks.Results.Slopes, ts, btr) : ConstructTinSurfacesNative(ts, btr);
                }
                else
                {
                    double totalArea;
                    if (!_proj.EarthWorks.Results.Slopes.IsAvailable)
                    {
                        (tinSurfaces, totalArea) = ConstructTinSurfacesNative_Express(ts, btr);
                    }
                    else
                    {
                        (tinSurfaces, totalArea) = ConstructTinSurfacesResult_Express(_proj.EarthWorks.Results.Slopes, ts, btr);
                    }

                    // Both areas are divided by the same factor, so the ratio test is unaffected;
                    // the division only changes the numbers shown in the message.
                    totalArea /= (1000 * 1000); //alread in mm2
                    var surfaceArea = tinSurfaces.Sum(surf => surf.Area2d(CivilDoc)) / (1000 * 1000);
                    // The warning fires when the surfaces cover too little of the platform area.
                    // For example, with a tolerance of 5 the threshold is 0.95; a platform area of
                    // 1000 m² against 940 m² of surface gives 0.94, so a warning is added.
                    if (System.Math.Abs(surfaceArea / totalArea) < 1 - _platformMapping.PlatformAreaTolerance / 100)
                    {
                        GetActionMessages.Add(new VerificationOutput()
                        {
                            CivilType = CivilType,
                            Message = $"DALSARIO platform area is {totalArea} m^2, Civil related surface area is {surfaceArea} m^2, the difference is more than {_platformMapping.PlatformAreaTolerance}%",
                            Suggestion = $"The Civil 3D does seem to have a problem in converting from PolyFaceMesh to TinSurface. So please fill in the missing area yourself.",
                            Type = VerificationOutput.Level.Warning,
                            VerificationTypeEnum = VerificationTypeEnum.WPlatformNotFullySync
                        });
                    }
                }

                foreach (var tinSurface in tinSurfaces)
                {
                    try
                    {
                        // Rebuild is tried on each surface separately, so one failing surface does
                        // not stop the others. Only SurfaceException is caught and turned into an
                        // error message; other exceptions leave the write.
                        tinSurface.Rebuild();
                    }
                    catch (SurfaceException)
                    {
                        var verificationOutput = new VerificationOutput()
                        {
                            VerificationTypeEnum = VerificationTypeEnum.EPlatformSyncError,
                            CivilType = CivilEntityType.Platform,
                            HighlightedEntity = tinSurface.ObjectId,
                            Mark = tinSurface.Name,
                            Message = "Unable to Sync Platform " + tinSurface.Name,
                            Suggestion = "Ensure that you can first build it manually via Civil 3D UI",
                            Type = VerificationOutput.Level.Error
                        };
                        GetActionMessages.Add(verificationOutput);
                    }
                }
            });
        }

        /// <summary>
        /// Creates an empty PolyFaceMesh with database defaults and registers it in model space and
        /// the transaction; vertices and faces can be appended only after this.
        /// </summary>
        private static PolyFaceMesh CreatePolyMesh(BlockTableRecord btr, Transaction ts)
        {
            var polyMesh = new PolyFaceMesh();
            polyMesh.SetDatabaseDefaults();
            btr.AppendEntity(polyMesh);
            ts.AddNewlyCreatedDBObject(polyMesh, true);
            return polyMesh;
        }

        /// <summary>
        /// The face record must be appended to its mesh before it is added to the transaction.
        /// </summary>
        private static void AddFace(Transaction ts, PolyFaceMesh polyMesh, FaceRecord faceRecord)
        {
            polyMesh.AppendFaceRecord(faceRecord);
            ts.AddNewlyCreatedDBObject(faceRecord, true);
        }

        /// <summary>
        /// Vertices are appended in order, and the face records' indices refer to that order.
        /// </summary>
        private static void AddVertex(Transaction ts, PolyFaceMesh polyMesh, Point3d position)
        {
            var vertex = new PolyFaceMeshVertex(position);
            polyMesh.AppendVertex(vertex);
            ts.AddNewlyCreatedDBObject(vertex, true);
        }

        /// <summary>
        /// Converts the raw platforms with the snap-round converter, using the project's
        /// boundaries, effective platforms, slope and kernel parameters and input tolerance. All
        /// resulting platform polygons go into one surface, and the sum of their 2D areas is
        /// returned for the area check in SyncToC3D.
        /// </summary>
        private (List<TinSurface>, double) ConstructTinSurfacesNative_Express(Transaction ts, BlockTableRecord btr)
        {
            var plts = EW3D.Engine.Compatibility.PlatformSnapRoundConverter
                   .Convert(_proj.EarthWorks.Platforms, _proj.EarthWorks.Boundaries, _proj.EarthWorks.EffectivePlatforms, _proj.EarthWorks.Parameters.Slope,
                   _proj.EarthWorks.Parameters.Kernel, _proj.EarthWorks.Parameters.Input.Tolerance);

            var polygons = plts.Platforms.Select(plt => plt.PolyBound3D()).ToList();

            var tinSurface = ConstructTinSurfaceResult(polygons, ts, btr, NormalPlatformPrefix, "Platforms");

            return (new List<TinSurface> { tinSurface }, polygons.Sum(pol => pol.Area2D()));
        }
        /// <summary>
        /// Each non-road platform gets its own surface named with the normal prefix and its mark.
        /// Road platforms sharing a mark are merged into one surface with the road prefix. Each
        /// list passed on has at least one platform, as the description step needs.
        /// </summary>
        private List<TinSurface> ConstructTinSurfacesNative(Transaction ts, BlockTableRecord btr)
        {
            var tinSurfaces = new List<TinSurface>();
            foreach (var plt in _proj.EarthWorks.Platforms.Where(plt => !plt.IsRoadPlatform))
            {
                tinSurfaces.Add(ConstructTinSurfaceNative(plt.Yield().ToList(), ts, btr, NormalPlatformPrefix));
            }

            foreach (var pltGroup in _proj.EarthWorks.Platforms.Where(plt => plt.IsRoadPlatform).GroupBy(plt => plt.Mark, plt => plt))
            {
                tinSurfaces.Add(ConstructTinSurfaceNative(pltGroup.ToList(), ts, btr, RoadPlatformPrefix));
            }
            return tinSurfaces;
        }

        internal static string NormalPlatformPrefix => "DALSARIOPlt";
        internal static string RoadPlatformPrefix => "RenviTra";
        internal static string SlopePlatformPrefix => "DALSARIOSlope";

        /// <summary>
        /// Works out the platform area left after slopes with ComputeRemainingPlatform2 and puts
        /// all of it into one platform surface. A second surface holds every slope sub-platform.
        /// The returned area adds both polygon sets.
        /// </summary>
        private (List<TinSurface>, double) ConstructTinSurfacesResult_Express(Result<Slopes> result, Transaction ts, BlockTableRecord btrBlockTableRecord)
        {
            var remElems = new ComputeRemainingPlatform2<ISubPlatform>(result.Data.PlatformsWithSlopes.ToDictionary(k => k.Key, v => v.Value.Cast<ISubPlatform>().ToList())).Compute().Values;

            var polygons = remElems.SelectMany(val => val).ToList();

            var tinSurface = ConstructTinSurfaceResult(polygons, ts, btrBlockTableRecord, NormalPlatformPrefix, "Platform");

            var slopePolygon3Ds = new List<Polygon3D>();
            foreach (var plt in result.Data.PlatformsWithSlopes)
            {
                foreach (var subPlt in plt.Value)
                {
                    slopePolygon3Ds.Add(new Polygon3D(subPlt.PtList));
                }
            }
            var slopeSurface = GenSlopeSurface(slopePolygon3Ds, ts, btrBlockTableRecord);
            return (new List<TinSurface>() { tinSurface, slopeSurface }, polygons.Sum(plt => plt.Area2D()) + slopePolygon3Ds.Sum(plt => plt.Area2D()));
        }

        /// <summary>
        /// Road marks are collected from the native platforms, so a result key whose name matches
        /// one is treated as road.
        /// </summary>
        private List<TinSurface> ConstructTinSurfacesResult(Result<Slopes> result, Transaction ts, BlockTableRecord btrBlockTableRecord)
        {
            var roadModulePlatformMarks = _proj.EarthWorks.Platforms.Where(plt => plt.IsRoadPlatform).Select(plt => plt.Mark).Distinct().ToList();

            // Compute maps each platform key to the polygons left once its slopes are taken out.
            var remElems = new ComputeRemainingPlatform2<ISubPlatform>(result.Data.PlatformsWithSlopes.ToDictionary(k=>k.Key, v=>v.Value.Cast<ISubPlatform>().ToList())).Compute();

            var tinSurfaces = new List<TinSurface>();
            // Each non-road key gets its own surface named prefix_name, with the name as
            // description.
            foreach (var plt in remElems.ToList().Where(plt => !roadModulePlatformMarks.Contains(plt.Key.Name)))
            {
                tinSurfaces.Add(ConstructTinSurfaceResult(plt.Value, ts, btrBlockTableRecord, NormalPlatformPrefix + "_" + plt.Key.Name, plt.Key.Name));
            }

            // Keys with the same road name are grouped and their polygons flattened, so each road
            // mark becomes one surface.
            foreach (var pltGroup in remElems.ToList().Where(plt => roadModulePlatformMarks.Contains(plt.Key.Name)).GroupBy(plt => plt.Key.Name, plt => plt))
            {
                tinSurfaces.Add(ConstructTinSurfaceResult(pltGroup.ToList().SelectMany(plt => plt.Value), ts, btrBlockTableRecord, RoadPlatformPrefix + "_" + pltGroup.Key, pltGroup.Key));
            }
            // Slope sub-platforms from every platform are collected into one list for a single
            // slope surface.
            var slopePolygon3Ds = new List<Polygon3D>();
            foreach (var plt in result.Data.PlatformsWithSlopes)
            {
                foreach (var subPlt in plt.Value)
                {
                    slopePolygon3Ds.Add(new Polygon3D(subPlt.PtList));
                }
            }
            var slopeSurface = GenSlopeSurface(slopePolygon3Ds, ts, btrBlockTableRecord);
            tinSurfaces.Add(slopeSurface);
            return tinSurfaces;
        }

        /// <summary>
        /// Matches by name prefix only, so any surface whose name starts with one of the three
        /// prefixes counts, whoever created it.
        /// </summary>
        private static bool IsDALSARIOSurface(TinSurface surface)
        {
            if (surface.Name.StartsWith(SlopePlatformPrefix)) return true;
            if (surface.Name.StartsWith(NormalPlatformPrefix)) return true;
            if (surface.Name.StartsWith(RoadPlatformPrefix)) return true;
            return false;
        }

        private void ClearExistingSurfaces(Transaction ts)
        {
            // Surface ids are opened for write as TinSurface, and only the prefix matches are
            // erased.
            foreach (var surf in CivilDoc.GetSurfaceIds().OfType<TinSurface>(ts, OpenMode.ForWrite).Where(IsDALSARIOSurface))
            {
                surf.Erase(true);
            }
        }

        /// <summary>
        /// All slope polygons share one surface named with the slope prefix.
        /// </summary>
        private TinSurface GenSlopeSurface(List<Polygon3D> slopePolygon3D, Transaction ts, BlockTableRecord btrBlockTableRecord)
        {
            return ConstructTinSurfaceResult(slopePolygon3D, ts, btrBlockTableRecord, SlopePlatformPrefix, "Slope");
        }
        private TinSurface ConstructTinSurfaceResult(IEnumerable<Polygon3D> meshPlatforms, Transaction ts, BlockTableRecord btr, string surfaceName, string surfaceDescription)
        {
            // Each polygon is split into triangles, and each triangle set becomes an
            // element/coordinate list.
            var allMeshes = meshPlatforms.Select(platform => platform.BreakIntoTriangles()).ToList()
                .Select(ElementCoordinate3D.ConvertToElemCoord).ToList();

            // A null description is replaced by an empty string.
            return ConstructTinSurface(allMeshes, ts, btr, surfaceName, string.IsNullOrEmpty(surfaceDescription) ? string.Empty : surfaceDescription);
        }

        /// <summary>
        /// The order matters. Merge joins all element lists into one and uses the comparer to
        /// combine coinciding points. The merged data becomes a temporary polyface mesh, which is
        /// added to the new surface's drawing-object definition with reversed normals.
        /// </summary>
        private TinSurface ConstructTinSurface(List<ElementCoordinate3D> allMeshes, Transaction ts, BlockTableRecord btr, string surfaceName, string platformDescription)
        {
            var mergedCoords = ElementCoordinate3D.Merge(allMeshes, new Point3D2DTruncateComparer(5));

            var polyMesh = CreatePolyFaceMesh(mergedCoords, ts, btr);

            var surfaceId = TinSurface.Create(ACADDatabase, surfaceName);
            var surface = ts.GetObject<TinSurface>(surfaceId, OpenMode.ForWrite);
            surface.DrawingObjectsDefinition.AddFromPolyFaces(new ObjectIdCollection(new[] { polyMesh.Id }), reverseNormals: true, description: platformDescription);

            // Edges not flagged as locked are deleted, so only locked edges remain; DeleteLines is
            // skipped when there are none.
            var edges = surface.GetEdges().Where(ee => !ee.IsLocked).ToList();

            if (edges.Count > 0)
            {
                surface.DeleteLines(edges);
            }

            // The mesh is only a carrier for the faces and is erased once they are in the surface
            // definition.
            polyMesh.Erase(true);

            return surface;
        }

        /// <summary>
        /// The first platform's mark sets both the name suffix and the description, so all
        /// platforms in the list are expected to share it.
        /// </summary>
        private TinSurface ConstructTinSurfaceNative(List<Platform> platforms, Transaction ts, BlockTableRecord btr, string surfaceNamePrefix)
        {
            var allMeshes = platforms.Select(platform => platform.Polygon3D.BreakIntoTriangles()).ToList()
                .Select(ElementCoordinate3D.ConvertToElemCoord).ToList();

            // A null mark still yields a name ending in an underscore, while the description
            // becomes empty.
            var platformDescription = platforms.First().Mark;
            return ConstructTinSurface(allMeshes, ts, btr, surfaceNamePrefix + "_" + platformDescription, string.IsNullOrEmpty(platformDescription) ? string.Empty : platformDescription);
        }

        /// <summary>
        /// Points are converted from millimetres to drawing units as they are added.
        /// </summary>
        private PolyFaceMesh CreatePolyFaceMesh(ElementCoordinate3D elementCoordinate3D, Transaction ts, BlockTableRecord btr)
        {
            var polyMesh = CreatePolyMesh(btr, ts);

            foreach (var coordinate in elementCoordinate3D.Coordinates)
            {
                AddVertex(ts, polyMesh, coordinate.MMtoDbUnits(CivilDoc));
            }

            foreach (var e3d in elementCoordinate3D.Elements)
            {
                // Element indices are zero-based, while polyface vertex indices start at 1, hence
                // the +1. The fourth index of 0 makes each record a triangle.
                AddFace(ts, polyMesh, new FaceRecord((short)(e3d[0] + 1), (short)(e3d[1] + 1), (short)(e3d[2] + 1), 0));
            }
            return polyMesh;
        }

        /// <summary>
        /// Adds a platform to model space as Face entities and collects their ids. Three points
        /// give one triangle and four points one quad face; any other count is split into
        /// triangles, with one face each.
        /// </summary>
        private void PlatformAsFace(Transaction ts, BlockTableRecord btr, Platform platform, ObjectIdCollection objectIds)
        {
            var points = platform.Points.ToList();
            if (points.Count == 3)
            {
                var face = new Face(points[0].MMtoDbUnits(CivilDoc), points[1].MMtoDbUnits(CivilDoc), points[2].MMtoDbUnits(CivilDoc), true, true, true, true);
                AddToCollection(ts, btr, face, objectIds);
            }
            else if (points.Count == 4)
            {
                var face = new Face(points[0].MMtoDbUnits(CivilDoc), points[1].MMtoDbUnits(CivilDoc), points[2].MMtoDbUnits(CivilDoc), points[3].MMtoDbUnits(CivilDoc), true, true, true, true);
                AddToCollection(ts, btr, face, objectIds);
            }
            else
            {
                foreach (var triangle3D in platform.Polygon3D.BreakIntoTriangles())
                {
                    var face = new Face(triangle3D.Pt1.MMtoDbUnits(CivilDoc), triangle3D.Pt2.MMtoDbUnits(CivilDoc), triangle3D.Pt3.MMtoDbUnits(CivilDoc), true, true, true, true);
                    AddToCollection(ts, btr, face, objectIds);
                }
            }
        }

        /// <summary>
        /// Sets defaults, adds the face to model space and the transaction, and records its id; the
        /// id is valid only after AddNewlyCreatedDBObject.
        /// </summary>
        private static void AddToCollection(Transaction ts, BlockTableRecord btr, Face face, ObjectIdCollection objectIds)
        {
            face.SetDatabaseDefaults();
            btr.AppendEntity(face);
            ts.AddNewlyCreatedDBObject(face, true);
            objectIds.Add(face.ObjectId);
        }

        /// <summary>
        /// Warnings and errors from both sync directions, in the order they were added.
        /// </summary>
        public List<VerificationOutput> GetActionMessages { get; }

        public void SyncFromC3D()
        {
            if (_platformMapping.Mode != SyncMode.Civil) return;

            Read(ts =>
            {
                // The project's platforms are cleared before any surface is checked, so they stay
                // empty if no surface matches the mapped handle.
                _proj.EarthWorks.Platforms.Clear();
                foreach (var surfaceId in CivilDoc.GetSurfaceIds())
                {
                    if (!(ts.GetObject<TinSurface>(surfaceId, OpenMode.ForRead) is TinSurface surface)) continue;
                    if (surface.Name is null) continue;
                    var c3DPlatformSurface = _platformMapping.C3DPlatformSurface;
                    if (c3DPlatformSurface is null) continue;
                    // Only the surface whose handle equals the mapped surface is read; names and
                    // other surfaces are ignored.
                    if (c3DPlatformSurface.Handle != surface.Handle) continue;

                    // One slope-property set is made, and each new platform gets its own clone of
                    // it.
                    var slopeProperties = _proj.EarthWorks.Parameters.Slope.CreateSlopeProperties();

                    foreach (var ti in surface.Triangles)
                    {
                        if (!ti.IsValid) continue;
                        // Vertex locations are converted from drawing units to millimetres.
                        var newPolygon = new Polygon3D(ti.Vertex1.Location.ToMM(CivilDoc), ti.Vertex2.Location.ToMM(CivilDoc), ti.Vertex3.Location.ToMM(CivilDoc));

                        // Triangles under 1e-3 m², which is 1000 mm², are dropped. For example, a
                        // right triangle with legs of 30 mm and 60 mm has an area of 900 mm²,
                        // which gives 0.0009, so it is skipped.
                        if (System.Math.Abs(newPolygon.Area() / System.Math.Pow(1000, 2)) < 1e-3)
                        {
                            continue;
                        }

                        _proj.EarthWorks.Platforms.Add(new Platform(newPolygon, slopeProperties.CreateClone()));
                    }

                }
                // This warning is added on every run, whether or not any triangles were imported.
                GetActionMessages.Add(new VerificationOutput()
                {
                    VerificationTypeEnum = VerificationTypeEnum.IPlatformSyncIncomplete,
                    CivilType = CivilEntityType.Platform,
                    Message = "Civil Sync for platform DESTROYS all the existing MiTS platforms and repopulated with Civil 3D TIN surface triangles",
                    Suggestion = "Be careful of what you are doing!",
                    Type = VerificationOutput.Level.Warning
                });
            });
        }

        public CivilEntityType CivilType { get => CivilEntityType.Platform; }
    }
}
