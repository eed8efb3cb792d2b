/*
 * Sets the verifier for syncing water return networks from DALSARIO. It sets ModuleType to
 * WaterRet, which tags its messages. VerificationMeat is empty, so this class adds no checks of
 * its own beyond those in SyncFromDALSARIOVerifyBase.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.LoopWin.Data;
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.Civil3DIntegrator.Data.Parameters;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    public class WaterRetSyncFromDALSARIOVerify : SyncFromDALSARIOVerifyBase<Pipe, DALSARIO.LoopWin.Data.Entities.INode>
    {
        public WaterRetSyncFromDALSARIOVerify(Project project, WaterParameter utilityParameter, Database database, CivilDocument civilDocument) : base(project, utilityParameter, database, civilDocument)
        {
        }


        protected override CivilEntityType ModuleType => CivilEntityType.WaterRet;

        /// <summary>
        /// Takes the transaction and does nothing with it.
        /// </summary>
        protected override void VerificationMeat(Transaction ts)
        {
        }
    }
}
