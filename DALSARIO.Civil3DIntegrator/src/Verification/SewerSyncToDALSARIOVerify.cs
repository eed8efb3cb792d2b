/*
 * Sewage variant of the sync-to-DALSARIO verification. For each Civil 3D pipe the base class hands
 * over with its mapping, it checks that the pipe's part family has a circular shape. It also
 * checks that the mapped DALSARIO pipe type appears among the project's parameter pipe types. Each
 * failure adds an error that highlights the pipe. The two checks are independent, so one pipe can
 * yield two errors.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.SewNet.Data;
using DALSARIO.SewNet.Data.Entities;
using DALSARIO.SewNet.Data.SewerTypes;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    public class SewerSyncToDALSARIOVerify : SyncToDALSARIOVerify<PipeMapping, Sewer, Node>
    {
        /// <summary>
        /// Kept so that the type lookup can read the project's pipe type parameters.
        /// </summary>
        private readonly Project _project;

        protected override CivilEntityType ModuleType => CivilEntityType.Sewage;

        public SewerSyncToDALSARIOVerify(Project project, IUtilityParameter utilityParameter,Database database, CivilDocument civilDocument) : base(project, utilityParameter, database, civilDocument)
        {
            _project = project;
        }

        /// <summary>
        /// The caller's open transaction is passed to the part family lookup, so this check runs
        /// inside that transaction.
        /// </summary>
        protected override void SinglePipeVerificationWithDALSARIO(Transaction ts, PipeMapping mapInfo, Pipe pipe)
        {
            var partFamilyInfo = pipe.FindPartFamilyInfo(ts);

            var shape = partFamilyInfo.GetPartShape();

            // Any shape other than PartsShape.Circular is reported, and the message embeds the
            // string form of the part family info.
            if (shape != PartsShape.Circular)
            {
                Outputs.Add(new VerificationOutput
                {
                    CivilType = ModuleType,
                    VerificationTypeEnum = VerificationTypeEnum.EPipeTypeMapping,
                    Type = VerificationOutput.Level.Error,
                    HighlightedEntity = pipe.ObjectId,
                    Mark = pipe.Name ?? "",
                    Message = $"Civil3D {pipe.Name} part family, {partFamilyInfo} cannot be mapped to DALSARIO Sewage pipe because it is not circular",
                    Suggestion = "Go to Parameter and make sure that only Circular Pipe Shapes are mapped to DALSARIO Sewage pipe, or change the part family to a circular one"
                });
            }

            if (!PipeTypeExistsInMiTS(mapInfo))
            {
                Outputs.Add(new VerificationOutput
                {
                    CivilType = ModuleType,
                    VerificationTypeEnum = VerificationTypeEnum.EPipeTypeMapping,
                    Type = VerificationOutput.Level.Error,
                    HighlightedEntity = pipe.ObjectId,
                    Mark = pipe.Name ?? "",
                    Message = partFamilyInfo.Name + "'s DALSARIO mapping type " + mapInfo.DALSARIOPartFamilyToString + " is not defined in MiTS",
                    Suggestion = "Please define it first in MiTS parameter first"
                });

                return;
            }
        }

        /// <summary>
        /// Scans the project's pipe types in order and returns true at the first one whose Type
        /// equals the mapping's PipeType_DALSARIO. An empty type list always gives false.
        /// </summary>
        private bool PipeTypeExistsInMiTS(PipeMapping pipeMapping)
        {
            foreach (var type in _project.Parameters.PipeTypes.Types)
            {
                if (type.Type==pipeMapping.PipeType_DALSARIO)
                {
                    return true;
                }
            }

            return false;
        }

        protected override void IndividualVerify(Transaction ts, Network network)
        {
        }
    }
}
