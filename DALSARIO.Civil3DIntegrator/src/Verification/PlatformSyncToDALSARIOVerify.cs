/*
 * Checks a platform mapping before syncing to DALSARIO and adds one error to the Outputs list
 * inherited from VerifyBase when the mapping is in Civil mode but no Civil 3D TIN surface has been
 * picked. Any other mode, or a selected surface, adds nothing.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    public class PlatformSyncToDALSARIOVerify : VerifyBase
    {
        private readonly PlatformMapping _platformMapping;

        public PlatformSyncToDALSARIOVerify(Database database, CivilDocument civilDocument, PlatformMapping platformMapping) : base(database, civilDocument)
        {
            _platformMapping = platformMapping;
        }

        public override void Verify()
        {
            // EntityC3DInfo.Default stands for no surface selected, and the check applies only in
            // SyncMode.Civil.
            if (_platformMapping.Mode == SyncMode.Civil && _platformMapping.C3DPlatformSurface==EntityC3DInfo.Default)
            {
                Outputs.Add(new VerificationOutput
                {
                   CivilType = CivilEntityType.Platform,
                   Message = "Civil 3D TIN surface not selected for platform mapping",
                   Suggestion = "Go to Platform parameter and select the TIN surface",
                   Type = VerificationOutput.Level.Error,
                   VerificationTypeEnum = VerificationTypeEnum.EPlatformMappingNotDefined
                });
            }
        }
    }
}
