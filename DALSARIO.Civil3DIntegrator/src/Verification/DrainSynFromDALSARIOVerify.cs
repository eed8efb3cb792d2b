/*
 * Drain variant of the sync-from-DALSARIO verification. It sets the module type to Drainage and
 * adds a per-group check of the drain pipe material mapping, with the rest of the work left to the
 * generic base.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.DraNet.Data;
using DALSARIO.Networks.Data;
using INode = DALSARIO.DraNet.Data.INode;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    /// <summary>
    /// Drain checks run before syncing from DALSARIO to the drawing.
    /// </summary>
    public class DrainSynFromDALSARIOVerify : SyncFromDALSARIOVerify<INode, Drain, DrainPipeMapping>
    {
        public DrainSynFromDALSARIOVerify(DALSARIO.DraNet.Data.Project proj, IUtilityParameter utilityParameter, bool tracingFileExists, Database database, CivilDocument civilDocument) : base(proj, utilityParameter, tracingFileExists, database, civilDocument)
        {
        }

        protected override CivilEntityType ModuleType => CivilEntityType.Drainage;

        protected override void UniqueTypeMappingVerification(NetworkGroupInfo<DrainPipeMapping> networkGroup)
        {
            // The mapping is checked as a whole for each network group, and its outputs are
            // appended to this verifier's list.
            PipeTypeMappingVerify<DrainPipeMapping> typeVerification = new PipeTypeMappingVerify<DrainPipeMapping>(networkGroup.PipeMaterialMapping, ModuleType);
            Outputs.AddRange(typeVerification.Verify());
        }
    }
}
