using System.Collections.ObjectModel;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    /// <summary>
    /// Checks surface mappings before a sync into DALSARIO; all findings come from
    /// SurfaceMappingVerify and are appended to Outputs.
    /// </summary>
    public class SurfaceSyncToDALSARIOVerify : VerifyBase
    {
        private readonly ObservableCollection<SurfaceMapping> _surfaceMappings;

        public SurfaceSyncToDALSARIOVerify(ObservableCollection<SurfaceMapping> surfaceMappings, Database database,
            CivilDocument civilDocument) : base(database, civilDocument)
        {
            _surfaceMappings = surfaceMappings;
        }

        public override void Verify()
        {
            var surfaceMappingVerify = new SurfaceMappingVerify(_surfaceMappings);
            // Appends rather than replaces, so results already in Outputs are kept.
            Outputs.AddRange(surfaceMappingVerify.Verify());
        }
    }
}
