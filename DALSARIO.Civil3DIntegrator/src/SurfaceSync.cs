/*
 * Copies survey points between the project and Civil 3D TIN surfaces in either direction, guided
 * by the surface mappings in the sync settings. SyncToC3D replaces a surface's vertices with a
 * point set from the project and rebuilds the surface. SyncFromC3D reads a surface's vertices back
 * into the project and replaces the named point set. Both directions handle only mappings whose
 * mode is Civil, and the project side holds coordinates in millimetres. Rebuild failures are
 * collected in GetActionMessages instead of being thrown.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Civil3DIntegrator.Extensions;
using Surface = Autodesk.Civil.DatabaseServices.Surface;

namespace DALSARIO.Civil3DIntegrator
{
    public class SurfaceSync : ACADTransaction, ICivilIndividualTypeSync, ICADIndividualTypeSync
    {
        readonly Project _proj;
        readonly SurfaceSyncSetting _surfaceSyncSetting;
        readonly SurfaceCreator _surfaceCreator;

        public SurfaceSync(Project proj,SurfaceSyncSetting surfaceSyncSetting, Database database, CivilDocument civilDocument) : base(database, civilDocument)
        {
            _proj = proj;
            _surfaceSyncSetting = surfaceSyncSetting;
            _surfaceCreator = new SurfaceCreator(database, civilDocument);
            GetActionMessages = new List<VerificationOutput>();
        }

        public void SyncToC3D()
        {
            Write(ts =>
            {
                foreach (var surfaceMapping in _surfaceSyncSetting.SurfaceMappings)
                {
                    // A mapping is pushed only if the project has a point set under its name. The
                    // surface is looked up by its stored handle, and when that gives null a new
                    // TIN surface is created under the project's surface name.
                    if (surfaceMapping.Mode == SyncMode.Civil && _proj.SurveyPoints.ContainsKey(surfaceMapping.DALSARIOSurface))
                    {
                        var surface =
                            ts.GetObject<Surface>(ACADDatabase, surfaceMapping.PartFamily.Handle, OpenMode.ForRead);

                        if (surface == null)
                        {
                            surface = _surfaceCreator.CreateTinSurface(surfaceMapping.DALSARIOSurface);
                        }
                        // The target is reopened as a TIN surface, so a mapped surface of another
                        // type is skipped.
                        SyncTo(ts, _proj.SurveyPoints[surfaceMapping.DALSARIOSurface], surface.ObjectId);
                    }
                }
            });
        }

        /// <summary>
        /// Created once in the constructor and only appended to by SyncTo, so messages accumulate
        /// over repeated syncs with the same instance.
        /// </summary>
        public List<VerificationOutput> GetActionMessages { get; }

        void SyncTo(Transaction ts, SurveyPointCollection sourceSurveyPoint, ObjectId targetSurface)
        {
            var tinSurface = ts.GetObject<TinSurface>(targetSurface, OpenMode.ForWrite);
            if (tinSurface == null)
            {
                return;
            }

            var vts = tinSurface.Vertices;

            // Existing vertices are removed first so the surface ends up holding exactly the
            // project's points rather than a merge of old and new.
            if (vts.Count != 0)
            {
                tinSurface.DeleteVertices(vts);
            }

            var sourcePoints = new List<Point3d>();
            foreach (var surveyPoint in sourceSurveyPoint)
            {
                sourcePoints.Add(surveyPoint.ToPoint3d(CivilDoc));
            }

            var ptc = new Point3dCollection(sourcePoints.ToArray());
            tinSurface.AddVertices(ptc);
            // Only SurfaceException is caught and turned into an error entry naming the surface.
            // Other exceptions propagate out of the write.
            try
            {
                tinSurface.Rebuild();
            }catch (SurfaceException)
            {
                GetActionMessages.Add(new VerificationOutput
                {
                    CivilType = CivilEntityType.Surface,
                    HighlightedEntity = tinSurface.ObjectId,
                    Mark = tinSurface.Name,
                    Message = $"Unable to Sync Surface {tinSurface.Name}",
                    Suggestion = "Ensure that you can first build it manually via Civil 3D UI",
                    Type = VerificationOutput.Level.Error,
                    VerificationTypeEnum = VerificationTypeEnum.ESurfaceRebuildError
                });
            }
           
        }

        /// <summary>
        /// Runs in a read transaction, so the drawing is not changed; only the in-memory project's
        /// survey points are.
        /// </summary>
        public void SyncFromC3D()
        {
            Read(ts =>
            {
                foreach (var surfaceMapping in _surfaceSyncSetting.SurfaceMappings)
                {
                    if (surfaceMapping.Mode == SyncMode.Civil)
                    {
                        var surface = ts.GetObject<Surface>(ACADDatabase, surfaceMapping.PartFamily.Handle, OpenMode.ForRead);
                        if (surface != null)
                        {
                            SyncFrom(ts, surface.ObjectId, surfaceMapping.DALSARIOSurface);
                        }
                    }
                }
            });
        }

        public CivilEntityType CivilType => CivilEntityType.Surface;

        void SyncFrom(Transaction ts, ObjectId surfaceSource, string surfaceDALSARIOTarget)
        {
            var tinSurface = ts.GetObject<TinSurface>(surfaceSource, OpenMode.ForRead);
            if (tinSurface == null)
            {
                return;
            }
            // Vertex locations are converted from drawing units to millimetres, so a vertex at Z
            // 10.15 in a metre drawing is stored as 10150.
            var sourcePoints = new SurveyPointCollection();
            foreach (TinSurfaceVertex vertex in tinSurface.Vertices)
            {
                var point = vertex.Location.ToMM(CivilDoc);
                sourcePoints.Add(new SurveyPoint(point));
            }

            // The old point set under this name is removed before the new one is added, so the
            // entry is replaced by the surface's current vertices.
            if (_proj.SurveyPoints.ContainsKey(surfaceDALSARIOTarget))
            {
                _proj.SurveyPoints.Remove(surfaceDALSARIOTarget);
            }

            _proj.SurveyPoints.Add(surfaceDALSARIOTarget,sourcePoints);
        }
    }
}
