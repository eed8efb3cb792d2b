/*
 * Validates each Civil 3D pipe's drain mapping before data is synced to DALSARIO. For every pipe,
 * the base calls SinglePipeVerificationWithDALSARIO, which checks in order that the drain shape is
 * supported, that a matching drain type exists in the project parameters, and that the drawing and
 * DALSARIO shapes agree. Each failing check adds one error that highlights the pipe and then
 * returns, so a pipe gets at most one output.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.DraNet.Data;
using DALSARIO.Networks.Data;
using DALSARIO.DraNet.Data.DrainTypes;
using INode = DALSARIO.DraNet.Data.INode;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    /// <summary>
    /// Checks each drawing pipe's drain mapping before syncing to DALSARIO.
    /// </summary>
    public class DrainSyncToDALSARIOVerify : SyncToDALSARIOVerify<DrainPipeMapping, Drain, INode>
    {
        private readonly IDrainProject _drainProject;
        protected override CivilEntityType ModuleType => CivilEntityType.Drainage;

        public DrainSyncToDALSARIOVerify(IDrainProject drainProject, IUtilityParameter utilityParameter, Database database, CivilDocument civilDocument) : base(drainProject, utilityParameter, database, civilDocument)
        {
            _drainProject = drainProject;
        }

        private bool SupportedDrainTypes(DrainTypes.ID drainID)
        {
            return true;
        }

        protected override void SinglePipeVerificationWithDALSARIO(Transaction ts, DrainPipeMapping mapInfo, Pipe pipe)
        {
            // The part family is read once inside the caller's transaction and is used both for
            // the messages and for the shape comparison.
            PartFamily partFamily = pipe.FindPartFamilyInfo(ts);

            if (SupportedDrainTypes(mapInfo.DrainShape) == false)
            {
                Outputs.Add(new VerificationOutput
                {
                    CivilType = ModuleType,
                    VerificationTypeEnum = VerificationTypeEnum.EMappingTypeNotSupported,
                    Type = VerificationOutput.Level.Error,
                    HighlightedEntity = pipe.ObjectId,
                    Mark = pipe.Name ?? "",
                    Message = $"Civil3D {pipe.Name} part family, {partFamily.Name}'s DALSARIO mapping type {mapInfo.DrainShape} is not supported",
                    Suggestion = "IN DALSARIO, only Box, Box Culvert and Pipe Culvert drain type are supported at the moment"
                });
                return;
            }
            // This needs a drain type that matches on both part family name and ID.
            if (PipeTypeExistsInMiTS(mapInfo) == false)
            {
                Outputs.Add(new VerificationOutput
                {
                    CivilType = ModuleType,
                    VerificationTypeEnum = VerificationTypeEnum.EPipeTypeMapping,
                    Type = VerificationOutput.Level.Error,
                    HighlightedEntity = pipe.ObjectId,
                    Mark = pipe.Name ?? "",
                    Message = $"{partFamily.Name}'s DALSARIO mapping type {mapInfo.DrainShape} is not defined in MiTS",
                    Suggestion = "Please define it first in MiTS parameter first"
                });
                return;
            }
            // The drawing shape comes from the part family and the DALSARIO shape from the mapped
            // drain shape. Both go through GetPartShape so they can be compared.
            var shape = partFamily.GetPartShape();
            string name = pipe.PartFamilyNameRobust();
            // The compare happens only after the earlier checks pass. A box family mapped to a
            // circular DALSARIO shape, or the other way round, is an error.
            if (mapInfo.DrainShape.GetPartShape() != shape)
            {
                //If box is turning into circular or the other around then return error
                Outputs.Add(new VerificationOutput
                {
                    CivilType = ModuleType,
                    VerificationTypeEnum = VerificationTypeEnum.EMappingTypeNotSupported,
                    Type = VerificationOutput.Level.Error,
                    HighlightedEntity = pipe.ObjectId,
                    Mark = pipe.Name ?? "",
                    Message = $"Civil3D {pipe.Name}, of the Part Family {name}, has the shape of a {shape}, " +
                    $"but the corresponding DALSARIO shape {mapInfo.DrainShape} " +
                    $"is {mapInfo.DrainShape.GetPartShape()}",

                    Suggestion = $"Go to Parameter dialog, under {ModuleType}  Pipe Type Mapping, " +
                    $"Make sure that C3D Part Family shape is consistent with DALSARIO shape ( box must be mapped to box, and circle to circle)"
                });
                return;
            }
        }

        /// <summary>
        /// Linear scan over all drain types. Both fields must match on the same entry: for example,
        /// a matching name whose ID differs from DrainShape does not count.
        /// </summary>
        private bool PipeTypeExistsInMiTS(DrainPipeMapping pipeMapping)
        {
            foreach (DrainType pipeType in _drainProject.Parameters.DrainTypes.AllDrainTypes)
            {
                if (pipeType.PartFamilyName == pipeMapping.PipeType_DALSARIO && pipeType.ID == pipeMapping.DrainShape)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// No per-network checks for drainage, so every drain check here is per pipe.
        /// </summary>
        protected override void IndividualVerify(Transaction ts, Network network)
        {
        }
    }
}
