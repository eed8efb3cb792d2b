/*
 * Supplies the network-specific checks that run inside the base class's transaction for pipe
 * networks coming from DALSARIO. For each network group it first runs the subclass's type-mapping
 * check. It then checks every pipe of that group against the group's material mapping and against
 * the shape of the mapped Civil 3D part family. Last, it confirms that the group's structure
 * defaults are set. An unmapped pipe produces its own warning, unless a 3D tracing file exists, in
 * which case all such pipes are folded into one informational note per group. All findings are
 * appended to Outputs.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices.Styles;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.Civil3DIntegrator.Verification;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Networks.Data;
using DALSARIO.NodeBranchCompute.Algorithm;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    /// <summary>
    /// E is constrained to edges over N, and PM is constrained to PipeMapping, the mapping type
    /// held by each NetworkGroupInfo.
    /// </summary>
    public abstract class SyncFromDALSARIOVerify<N, E, PM> : SyncFromDALSARIOVerifyBase<E, N>
        where PM : PipeMapping
        where E : IEdge<N> where N : INode
    {
        /// <summary>
        /// Kept so that VerificationMeat can walk its NetworkGroupInfos; the same object is also
        /// handed to the base constructor.
        /// </summary>
        private readonly IUtilityParameter _utilityParameter;
        /// <summary>
        /// Decides how an unmapped pipe is reported: a per-pipe warning when false, or one shared
        /// info message per group when true.
        /// </summary>
        private readonly bool _tracingFileExists;

        protected SyncFromDALSARIOVerify(
            INetworkContainer<E, N> container,
            IUtilityParameter utilityParameter,
            bool tracingFileExists,
            Database database,
            CivilDocument civilDocument) : base(container, utilityParameter, database, civilDocument)
        {
            _utilityParameter = utilityParameter;
            _tracingFileExists = tracingFileExists;
        }

        /// <summary>
        /// Subclass hook, called first for each network group, before the per-pipe checks and the
        /// default checks.
        /// </summary>
        protected abstract void UniqueTypeMappingVerification(NetworkGroupInfo<PM> networkGroup);

        protected override void VerificationMeat(Transaction ts)
        {
            // Every group must be a NetworkGroupInfo<PM>, because the foreach casts each entry to
            // that type.
            foreach (NetworkGroupInfo<PM> networkGroup in _utilityParameter.NetworkGroupInfos)
            {
                UniqueTypeMappingVerification(networkGroup);
                SinglePipeVerification(ts, networkGroup);
                EnsureMustHaveDefaults(networkGroup);
            }
        }

        private void SinglePipeVerification(Transaction ts, NetworkGroupInfo<PM> networkGroup)
        {
            // Reset on each call, so at most one tracing-file note is emitted for each network
            // group.
            bool traceFileMessage = false;
            foreach (var pipeDALSARIO in FilteredPipes(networkGroup))
            {
                // Looks up the Civil 3D mapping for this pipe in the group's PipeMaterialMapping;
                // a null result is treated as unmapped.
                var selectedMappingInfo = pipeDALSARIO.FindC3DPipeTypeMapping<N, E, PM>(networkGroup.PipeMaterialMapping);
                if (selectedMappingInfo == null)
                {
                    // When a tracing file exists, the per-pipe warning is suppressed and only the
                    // summary flag is set, because the note below relies on that file for the CAD
                    // representation.
                    if (_tracingFileExists)
                    {
                        traceFileMessage = true;
                    }
                    else
                    {
                        PipeMappingMessage(pipeDALSARIO);
                    }

                    // Skips the shape check, which needs a mapped part family to open.
                    continue;
                }

                // Only reached with a non-null mapping, whose C3DPartFamily handle is opened in
                // the method below.
                PartShapeVerification(ts, selectedMappingInfo, pipeDALSARIO);
            }

            if (traceFileMessage)
            {
                Outputs.Add(new VerificationOutput
                {
                    VerificationTypeEnum = VerificationTypeEnum.IPipeUnableCivilSync,
                    CivilType = ModuleType,
                    Type = VerificationOutput.Level.Info,
                    Message =
                        $"There are some pipes that don't have the type mapping properly defined and has to rely on 3D tracing file for CAD object representation",
                    Suggestion =
                        "Please ensure that the 3D tracing file is the same version as the mits file"
                });
            }
        }

        /// <summary>
        /// A deferred LINQ filter over the whole PipeList that keeps only pipes in the given group.
        /// It is re-evaluated each time it is enumerated.
        /// </summary>
        private IEnumerable<E> FilteredPipes(NetworkGroupInfo<PM> networkGroup)
        {
            return PipeList.Where(x => x.IsSameNetworkGroup(networkGroup));
        }

        private void PipeMappingMessage(E pipeDALSARIO)
        {
            // The warning is keyed by the pipe's Mark, and a null Mark is stored as an empty
            // string.
            Outputs.Add(
                new VerificationOutput
                {
                    VerificationTypeEnum = VerificationTypeEnum.WDimensionNotExist,
                    Type = VerificationOutput.Level.Warning,
                    Mark = pipeDALSARIO.Mark ?? string.Empty,
                    Message =
                        $@"DALSARIO {pipeDALSARIO.Mark} size, {pipeDALSARIO.DimensionInfo()} is not available in C3D.",
                    Suggestion = $@"Define the relevant pipe mapping in Parameters->{ModuleType} Pipe Sync in order to enjoy 2 way sync, or specify the 3d dwg in order to get a CAD 'tracing' of this pipe"
                });
        }

        /// <summary>
        /// Opens the mapped PartFamily through the caller's transaction and can report up to two
        /// errors for one pipe: an empty family and a shape mismatch.
        /// </summary>
        private void PartShapeVerification(Transaction ts, PM selectedMappingInfo, E pipeDALSARIO)
        {
            var pf = ts.GetObject<PartFamily>(ACADDatabase,
                selectedMappingInfo.C3DPartFamily.Handle);
            // No return follows this branch. A family with zero sizes therefore still goes on to
            // the shape comparison and may add a second error for the same pipe.
            if (pf.PartSizeCount == 0)
            {
                Outputs.Add(
                    new VerificationOutput
                    {
                        VerificationTypeEnum = VerificationTypeEnum.EPartShapeInconsistent,
                        CivilType = ModuleType,
                        Type = VerificationOutput.Level.Error,
                        Mark = pipeDALSARIO.Mark ?? string.Empty,
                        Message = $@"{pipeDALSARIO.Mark}'s Part Family {pf.Description} doesn't have a member",
                        Suggestion =
                            $@"Go to Network Part List, Pipes, {pf.Description} and define some member"
                    });
            }

            var c3DShape = pf.GetPartShape();
            // Compares the family's shape with the shape taken from the DALSARIO pipe. When they
            // differ, the error names both shapes and the pipe's utility type.
            if (c3DShape != pipeDALSARIO.GetPartShape())
            {
                Outputs.Add(
                    new VerificationOutput
                    {
                        VerificationTypeEnum = VerificationTypeEnum.EPartShapeInconsistent,
                        CivilType = ModuleType,
                        Type = VerificationOutput.Level.Error,
                        Mark = pipeDALSARIO.Mark ?? string.Empty,
                        Message =
                            $@"DALSARIO pipe {pipeDALSARIO.Mark} type, {pipeDALSARIO.GetUtilityType()} is of the shape {pipeDALSARIO.GetPartShape()}, which is not consistent with " +
                            $@"the defined Part Family Shape in C3D, which is {c3DShape}",
                        Suggestion = $@"Go to Parameter dialog, under {ModuleType}  Pipe Type Mapping, " +
                                     $@"Ensure that  {pipeDALSARIO.GetUtilityType()} is mapped to the Part Family that has the same shape"
                    });
            }
        }

        /// <summary>
        /// Checks the structure part family default and the structure part size default
        /// independently, so a group with neither set adds two errors.
        /// </summary>
        private void EnsureMustHaveDefaults(NetworkGroupInfo<PM> networkGroup)
        {
            // A default counts as unset when it equals either the type's default value or
            // EntityC3DInfo.Default.
            if (networkGroup.StructurePartFamilyDefault == default(EntityC3DInfo) ||
                networkGroup.StructurePartFamilyDefault == EntityC3DInfo.Default)
            {
                // The text that identifies both the Civil 3D network and the DALSARIO network is
                // placed in Mark; no Message is set.
                Outputs.Add(new VerificationOutput
                {
                    CivilType = ModuleType,
                    VerificationTypeEnum = VerificationTypeEnum.ENetworkMappingNotDefined,
                    Type = VerificationOutput.Level.Error,
                    Mark = $"Civil3D: {networkGroup.Civil3DNetwork.Name}, DALSARIO:{networkGroup.DALSARIORunningNetwork} Part Family Default not defined",
                    Suggestion = $"Go to {ModuleType} Pipe Sync, select the relevant Networks and define the Default"
                });
            }

            if (networkGroup.StructurePartSizeDefault == default(EntityC3DInfo) ||
                networkGroup.StructurePartSizeDefault == EntityC3DInfo.Default)
            {
                Outputs.Add(new VerificationOutput
                {
                    CivilType = ModuleType,
                    VerificationTypeEnum = VerificationTypeEnum.ENetworkMappingNotDefined,
                    Type = VerificationOutput.Level.Error,
                    Mark = $"Civil3D: {networkGroup.Civil3DNetwork.Name}, DALSARIO:{networkGroup.DALSARIORunningNetwork} Structure Part Default not defined",
                   Suggestion = $"Go to {ModuleType} Pipe Sync, select the relevant Networks and define the Default"
                });
            }
        }
    }
}
