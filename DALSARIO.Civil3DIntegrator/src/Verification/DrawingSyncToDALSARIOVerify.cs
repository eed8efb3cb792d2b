/*
 * Drawing-level step for the sync-to-DALSARIO direction. Its Verify adds nothing to Outputs, so it
 * contributes no results to the pass.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    /// <summary>
    /// Drawing-level verification step for the sync-to-DALSARIO direction.
    /// </summary>
    public class DrawingSyncToDALSARIOVerify : VerifyBase
    {
        public DrawingSyncToDALSARIOVerify(Database database, CivilDocument civilDocument) : base(database, civilDocument)
        {
        }

        public override void Verify()
        {
        }
    }
}
