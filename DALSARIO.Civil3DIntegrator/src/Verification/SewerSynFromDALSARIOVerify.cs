/*
 * Sewage variant of the sync-from-DALSARIO verification. It fixes the module type to Sewage and,
 * for each network group the base class passes in, runs the pipe type mapping uniqueness and
 * missing-value checks on that group's pipe material mappings, appending their errors to Outputs.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.SewNet.Data;
using DALSARIO.SewNet.Data.Entities;
using DALSARIO.SewNet.Data.SewerTypes;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    public class SewerSynFromDALSARIOVerify : SyncFromDALSARIOVerify<Node,Sewer,PipeMapping>
    {
        protected override CivilEntityType ModuleType => CivilEntityType.Sewage;

        public SewerSynFromDALSARIOVerify(Project proj, IUtilityParameter utilityParameter, bool tracingFileExists, Database database, CivilDocument civilDocument) : base(proj, utilityParameter, tracingFileExists, database, civilDocument)
        {
        }

        /// <summary>
        /// A new checker is built for each group, so duplicates are judged only within one group's
        /// mappings.
        /// </summary>
        protected override void UniqueTypeMappingVerification(NetworkGroupInfo<PipeMapping> networkGroup)
        {
            var synchPipeTypeVerify=new PipeTypeMappingVerify<PipeMapping>(networkGroup.PipeMaterialMapping, ModuleType);
            Outputs.AddRange(synchPipeTypeVerify.Verify());
        }
    }
}
