/*
 * Checks a Civil 3D pressure pipe network tied to a water network group and appends error entries
 * to the inherited Outputs list, each tagged with ModuleType. VerifySingleNetwork opens the
 * network, then reports every fitting that has no connected pipe. It then walks every pipe and
 * checks both ends: an end with no structure, or whose structure is neither a fitting nor an
 * appurtenance, produces an EPipeDisconnect error. All results are errors; no warnings are
 * produced here.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.LoopWin.Data;
using DALSARIO.LoopWin.Data.Entities;
using Pipe = DALSARIO.LoopWin.Data.Entities.Pipe;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    public class WaterRetSyncToDALSARIOVerify : SyncToDALSARIOVerifyBase<Pipe, INode>
    {
        public WaterRetSyncToDALSARIOVerify(Project project,
                                    IUtilityParameter waterRetNetworkGroup,
                                    Database database,
                                    Autodesk.Civil.ApplicationServices.CivilDocument civilDocument) : base(project, waterRetNetworkGroup, database, civilDocument)
        {
        }

        private void VerifyPipeEndDisconnectMessage(Transaction ts, PressurePipe pipe, ObjectId fittingId, string startOrEnd)
        {
            // A null id means this pipe end is attached to nothing. The error highlights the pipe,
            // and the method returns because there is no part to open.
            if (fittingId == ObjectId.Null)
            {
                Outputs.Add(new VerificationOutput
                {
                    CivilType = ModuleType,
                    VerificationTypeEnum = VerificationTypeEnum.EPipeDisconnect,
                    Type = VerificationOutput.Level.Error,

                    HighlightedEntity = pipe.ObjectId,
                    Mark = pipe.Name ?? "",
                    Message = $"Pipe {pipe.Name}'s {startOrEnd} node is not connected to any fitting",
                    Suggestion = $"Make sure Pipe {pipe.Name}'s {startOrEnd} node is connected to a fitting properly. "
                });
                return;
            }

            // The part is opened as the general PressurePart so that its concrete kind can be
            // tested next.
            PressurePart structure = ts.GetObject<PressurePart>(fittingId);

            // Any other part kind is reported, highlighting the attached part rather than the
            // pipe.
            if (!(structure is PressureAppurtenance || structure is PressureFitting))
            {
                Outputs.Add(new VerificationOutput
                {
                    CivilType = ModuleType,
                    Type = VerificationOutput.Level.Error,
                    VerificationTypeEnum = VerificationTypeEnum.EPipeDisconnect,
                    HighlightedEntity = fittingId,
                    Mark = pipe.Name ?? "",
                    Message = $"Pipe {pipe.Name}'s {startOrEnd} node is not connected to structure that is supported. Currently only Fitting and Appurtenance that are supported",
                    Suggestion = $"Make sure Pipe {pipe.Name}'s {startOrEnd} node is connected to a fitting/Appurtenance only. And/or" +
                        $"send an email to support@vendor.example to ask for {structure.PartType} to be supported as a connecting structure"
                });
            }
        }

        private bool ConnectToAny(PressureFitting pressureFitting)
        {
            // A connection whose ConnectedIndex is -1 is free, and any other value counts as
            // connected. A fitting with zero connections is therefore reported as unconnected.
            for (int i = 0; i < pressureFitting.ConnectionCount; i++)
            {
                if (pressureFitting.GetConnectionAt(i).ConnectedIndex != -1)
                {
                    return true;
                }
            }
            return false;
        }

        private void VerifyOrphanNodeMessage(Transaction ts, PressurePipeNetwork network)
        {
            foreach (var fittingId in network.GetFittingIds())
            {
                // Only fittings are checked for being orphaned. Appurtenances in the network are
                // not examined here.
                PressureFitting pressureFitting = ts.GetObject<PressureFitting>(fittingId);
                if (!ConnectToAny(pressureFitting))
                {
                    Outputs.Add(new VerificationOutput
                    {
                        CivilType = ModuleType,
                        VerificationTypeEnum = VerificationTypeEnum.EOrphanNode,
                        Type = VerificationOutput.Level.Error,

                        HighlightedEntity = pressureFitting.ObjectId,
                        Mark = pressureFitting.Name ?? "",
                        Message = $"{pressureFitting.Name}'s is not connected to any Pipe",
                        Suggestion = $"Make sure that {pressureFitting.Name}'s is connected to at least a Pipe"
                    });
                }
            }
        }

        protected override void VerifySingleNetwork(Transaction ts, INetworkGroupInfo waterRetNetworkGroup)
        {
            // The network is resolved from the group's Civil3DNetwork value in the base class's
            // ACADDatabase.
            PressurePipeNetwork network = ts.GetObject<PressurePipeNetwork>(ACADDatabase, waterRetNetworkGroup.Civil3DNetwork);

            // Orphan-fitting errors are added to Outputs before the pipe-end errors.
            VerifyOrphanNodeMessage(ts, network);
            VerifyPipeEndDisconnectMessage(ts, network);
        }

        private void VerifyPipeEndDisconnectMessage(Transaction ts, PressurePipeNetwork network)
        {
            foreach (var pipeId in network.GetPipeIds())
            {
                PressurePipe pressurePipe = ts.GetObject<PressurePipe>(pipeId);
                //Start and End Node
                ObjectId startStructureId = pressurePipe.GetStartStructureId();
                ObjectId endStructureId = pressurePipe.GetEndStructureId();

                // Each pipe can produce up to two errors, the start end first and then the end
                // end.
                VerifyPipeEndDisconnectMessage(ts, pressurePipe, startStructureId, "start");
                VerifyPipeEndDisconnectMessage(ts, pressurePipe, endStructureId, "end");
            }
        }

        /// <summary>
        /// This value is written into CivilType on every output the class adds.
        /// </summary>
        protected override CivilEntityType ModuleType => CivilEntityType.WaterRet;
    }
}
