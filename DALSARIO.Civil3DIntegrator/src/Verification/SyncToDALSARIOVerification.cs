/*
 * Builds the checkers for the drawing-to-DALSARIO direction and lists them for the base class
 * through AllVerifies. The Drawing and Platform checkers take no project network, and Platform
 * also takes PlatformMapping. The surface checker gets the surface mappings. The sewer, drainage
 * and water checkers each pair a project network with its parameter block.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Verification;
using DALSARIO.MiTS.Data;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    /// <summary>
    /// Groups the per-module checks run before pulling drawing data into DALSARIO. There are no
    /// tracing-file flags here, unlike the opposite direction.
    /// </summary>
    public class SyncToDALSARIOVerification : DALSARIOVerificationBase
    {
        private SewerSyncToDALSARIOVerify Sewer { get; }
        private DrainSyncToDALSARIOVerify Drainage { get; }
        private WaterRetSyncToDALSARIOVerify WaterRet { get; }
        private DrawingSyncToDALSARIOVerify Drawing { get; }
        private SurfaceSyncToDALSARIOVerify Surface { get; }
        private PlatformSyncToDALSARIOVerify Platform { get; }

        public SyncToDALSARIOVerification(Project project, ParamSettings paramSettings, Database database,
            CivilDocument civilDocument) : base(paramSettings)
        {
            // All six checkers are built once here and reused by every read of AllVerifies.
            Drawing = new DrawingSyncToDALSARIOVerify(database, civilDocument);
            Surface = new SurfaceSyncToDALSARIOVerify(paramSettings.SurfaceSync.SurfaceMappings, database,
                civilDocument);
            Sewer = new SewerSyncToDALSARIOVerify(project.SewNet, paramSettings.SewageNetworks, database, civilDocument);
            Drainage = new DrainSyncToDALSARIOVerify(project.Drainage, paramSettings.DrainageNetworks, database,
                civilDocument);
            WaterRet = new WaterRetSyncToDALSARIOVerify(project.LoopWin, paramSettings.WaterNetworks, database,
                civilDocument);
            Platform = new PlatformSyncToDALSARIOVerify(database, civilDocument, paramSettings.PlatformMapping);
        }

        protected override List<VerifyBase> AllVerifies
        {
            get
            {
                // A new list is built on each read, in the order Drawing, Surface, Platform, then
                // the three networks. The opposite direction has no Drawing or Platform entry and
                // adds CAD instead.
                return new List<VerifyBase>
                {
                    Drawing,
                    Surface,
                    Platform,
                    Sewer,
                    Drainage,
                    WaterRet
                };
            }
        }
    }
}
