/*
 * Builds one checker per module for the DALSARIO-to-drawing direction and exposes them to the base
 * class through AllVerifies. The network checkers each receive a project network (SewNet,
 * Drainage, LoopWin) together with its parameter block. The surface and CAD checkers get only
 * their settings. Every checker is created once, in the constructor, and is then reused.
 */
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.MiTS.Data;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    /// <summary>
    /// Groups the per-module checks run before pushing DALSARIO data into the drawing.
    /// </summary>
    public class SyncFromDALSARIOVerification : DALSARIOVerificationBase
    {
        private SewerSynFromDALSARIOVerify Sewer { get; }
        private DrainSynFromDALSARIOVerify Drain { get; }
        private SurfaceSyncFromDALSARIOVerify Surface { get; }
        private WaterRetSyncFromDALSARIOVerify WaterRet { get; }
        private CADSyncFromDALSARIOVerify CAD { get; }

        public SyncFromDALSARIOVerification(Project proj, ParamSettings paramSettings, Database database,
            CivilDocument civilDocument) : base(paramSettings)
        {
            // Checked once here and shared only by the sewer and drainage checkers. File.Exists
            // returns false for a missing, null or empty path instead of throwing.
            var tracingFileExists = File.Exists(paramSettings.CADSettings.ThreeDDWGPath);
            Surface = new SurfaceSyncFromDALSARIOVerify(paramSettings.SurfaceSync.SurfaceMappings, database, civilDocument);
            Sewer = new SewerSynFromDALSARIOVerify(proj.SewNet, paramSettings.SewageNetworks, tracingFileExists, database,
                civilDocument);
            Drain = new DrainSynFromDALSARIOVerify(proj.Drainage, paramSettings.DrainageNetworks, tracingFileExists, database,
                civilDocument);
            WaterRet = new WaterRetSyncFromDALSARIOVerify(proj.LoopWin, paramSettings.WaterNetworks, database, civilDocument);
            CAD = new CADSyncFromDALSARIOVerify(paramSettings.CADSettings, database, civilDocument);
        }

        protected override List<VerifyBase> AllVerifies
        {
            get
            {
                // A fresh list is built on every read, but it holds the same checker instances
                // that the constructor created.
                return new List<VerifyBase>
                {
                    Surface,
                    Sewer,
                    Drain,
                    WaterRet,
                    CAD
                };
            }
        }
    }
}
