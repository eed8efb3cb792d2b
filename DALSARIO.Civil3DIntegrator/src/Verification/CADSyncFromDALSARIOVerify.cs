/*
 * Pre-sync check for the DALSARIO-to-drawing direction that looks only at whether the configured
 * 3D view DWG exists on disk.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using System.IO;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    /// <summary>
    /// Checks only that the 3D view DWG exists before syncing from DALSARIO.
    /// </summary>
    public class CADSyncFromDALSARIOVerify : VerifyBase
    {
        private readonly CADSettings _settings;

        public CADSyncFromDALSARIOVerify(CADSettings settings, Database database, CivilDocument civilDocument) : base(database, civilDocument)
        {
            _settings = settings;
        }

        public override void Verify()
        {
            // A missing file yields an Info-level output rather than an error. The result only
            // reports that CAD-level synchronization will not happen.
            if (File.Exists(_settings.ThreeDDWGPath) == false)
            {
                Outputs.Add(new VerificationOutput
                {
                    Message = "3D view file path doesn't exists, so CAD level synchronization can't be carried out",
                    Suggestion = "To have CAD level synchronization, you need the 3D view DWG file generated from MiTS",
                    Type = VerificationOutput.Level.Info,
                    VerificationTypeEnum = VerificationTypeEnum.ICADFileMissing
                });
            }
        }
    }
}
