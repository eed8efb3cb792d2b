/*
 * Converts a drain project into engine sumps and drains once, at construction, then verifies and
 * designs that network. RunAnalysis groups the drains into connected systems and designs each one.
 * Each design first applies the secondary depth constraints, then falls back to a design without
 * them if needed, and can downsize drains. It then checks all drains together, writes the iterated
 * values back to the project drains inside a batch update, and raises Feedback with a fail, H1
 * warning or success result. Constraints are keyed by drain Mark, and project drains and nodes are
 * found by Mark with Single, so each Mark must match exactly one item.
 */
using System;
using DALSARIO.DraNet.Data.Parameters;
using DALSARIO.Parameters.PondCAD;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.DraNet.Data.Compatibility;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Networks.Data;
using DALSARIO.NodeBranchCompute;
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.NodeBranchCompute.Boost;
using DALSARIO.Utilities.Utils;
using DALSARIO.Dranet.DranetEngine;
using DALSARIO.Dranet.DranetEngine.DesignParameters;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Dranet.DranetEngine.IterationRules2;
using DALSARIO.DraNet.Data.DesignParameters;
using EngineDrain = DALSARIO.Dranet.DranetEngine.DrainInfo.Drain;

namespace DALSARIO.DraNet.Data;

public static class DrainEx
{

    /// <summary>
    /// Takes the global design values when ConstraintType is UseGlobal, otherwise the drain's own
    /// constraint. Depths and culvert cover go from metres to millimetres (MinDepth 0.45 becomes
    /// 450), and the ground level gradient is inverted, so a stored value of 50 becomes 0.02.
    /// </summary>
    public static DrainDesignConstraint CreateIndividualConstraint(this Drain dr, Parameters.Design design)
    {
        return dr.ConstraintType == ConstraintType.UseGlobal ? new DrainDesignConstraint
        {
            CascadingDrainApply = (CascadingOptionEnum)design.UseCascadingDrains,
            CascadingDrop = design.CascadingDrop,
            MinDepthValue = design.MinDepth * 1000, //m -> mm
            MaxDepth = design.MaxDepth * 1000, //m -> mm
            MaxGroundLevelGradient = 1 / design.MaxGroundLevelGradient,
            MinimumCoverCulvert = design.Culvert.MinCover * 1000, //m -> mm
            MinVelocity = design.MinVelocity,
            MaxVelocity = design.MaxVelocity,
        }
        : new DrainDesignConstraint
        {
            CascadingDrainApply = (CascadingOptionEnum)dr.Constraint.CascadingConstraint.CascadingDrainOption,
            CascadingDrop = dr.Constraint.CascadingConstraint.CascadingDrop,
            MinDepthValue = dr.Constraint.MinDepth * 1000, //m -> mm
            MaxDepth = dr.Constraint.MaxDepth * 1000, //m -> mm
            MinimumCoverCulvert = dr.Constraint.Culvert.MinCover * 1000, //m -> mm
            MaxGroundLevelGradient = 1 / dr.Constraint.CascadingConstraint.MaxGroundLevelGradient,
            MinVelocity = dr.Constraint.MinVelocity,
            MaxVelocity = dr.Constraint.MaxVelocity,
        };
    }

}

public class Analysis : IAnalysis
{
    private readonly IDrainProject _project;

    private readonly List<Sump> _sumps;
    private readonly List<EngineDrain> _drains;

    public Analysis(IDrainProject project)
    {
        _project = project;

        (_sumps, _drains) = Convert();
    }


    /// <summary>
    /// Converts each project node only once and shares it through node2Sump, so drains meeting at
    /// one node reference the same Sump object; the engine's grouping and node checks rely on that
    /// shared identity. Nodes that no drain touches get no Sump.
    /// </summary>
    private (List<Sump> sumps, List<EngineDrain> drains) Convert()
    {
        (List<Sump> sumps, List<EngineDrain> drains) res = (new List<Sump>(), new List<EngineDrain>());
        Dictionary<INode, Sump> node2Sump = new();
        ProjectConverter converter = new();

        foreach (var drain in _project.Drains)
        {
            if (!node2Sump.TryGetValue(drain.From, out Sump? drS))
            {
                drS = ProjectConverter.Convert(drain.From);
                node2Sump.Add(drain.From, drS);
            }

            if (!node2Sump.TryGetValue(drain.To, out Sump? drE))
            {
                drE = ProjectConverter.Convert(drain.To);
                node2Sump.Add(drain.To, drE);
            }

            EngineDrain engineDrain = ProjectConverter.Convert(drain, drS, drE, _project.Parameters.DrainTypes,
                _project.Parameters);
            res.drains.Add(engineDrain);
        }

        res.sumps.AddRange(node2Sump.Values);
        return res;
    }


    /// <summary>
    /// Only the pairing of the MSMA 1st edition manual with ARI 200 is rejected here; every other
    /// option combination passes.
    /// </summary>
    private IVerificationResult OptionVerification()
    {
        if (_project.Parameters.Manual.Version == MSMA._1st_Edition && (int)_project.Parameters.Design.ARI == 200)
        {
            return new VerificationResult
            {
                IsSuccess = false,
                StatusDescription = "MSMA 1 doesn't have ARI 200 data"
            };
        }

        return new VerificationResult()
        {
            IsSuccess = true, StatusDescription = string.Empty
        };
    }

    /// <summary>
    /// The option check runs first and returns early on failure, so the engine verification only
    /// runs on supported options; it uses the per-drain constraints and allows a sump to have more
    /// than one outflow.
    /// </summary>
    public IVerificationResult Verify()
    {
        IVerificationResult optionVerification = OptionVerification();
        if (!optionVerification.IsSuccess)
            return optionVerification;

        DrainVerification dranetVerification = new(_sumps, _drains, CreateDrainDesignConstraint(),
            new DrainTypesConverter().Convert(_project.Parameters.DrainTypes), allowMultipleOutflow: true);

        dranetVerification.Verify();

        return new VerificationResult
        {
            IsSuccess = dranetVerification.IsSuccess,
            StatusDescription = dranetVerification.StatusDescription
        };
    }

    public event EventHandler<AnalysisFeedbackArgs>? Feedback;

    /// <summary>
    /// Copies engine results back to the project drain with the same Mark; only the values whose
    /// Iterate flag is set are overwritten. The gradient is stored inverted (GradientReal 0.005
    /// gives InverseGradient 200), and invert levels go from millimetres to metres (12500 becomes
    /// 12.5).
    /// </summary>
    private void UpdateIterateValues(EngineDrain drEngine)
    {
        var dr = _project.Drains.Single(dr => dr.Mark == drEngine.Mark);
        new ProjectConverter().ConvertDimension(drEngine, dr.Dimension);

        if (dr.IterateGradient)
        {
            dr.InverseGradient = 1 / drEngine.GradientReal;
        }

        if (dr.IterateStartIL)
        {
            dr.StartInvertLevel = drEngine.StartNodeIL.InvertLevel / 1000; //mm -> m
        }

        if (dr.IterateEndIL)
        {
            dr.EndInvertLevel = drEngine.EndNodeIL.InvertLevel / 1000; //mm -> m
        }

    }

    /// <summary>
    /// Each list returned here becomes one output branch in UpdateToProject, drained in the order
    /// given.
    /// </summary>
    private static IEnumerable<List<EngineDrain>> GetGroupedDrains(List<EngineDrain> drList)
    {
        TreeAnalysis<Sump, EngineDrain> treeAnalysis = new(drList);
        return treeAnalysis.GetGroupedBranched();
    }

    #region Design

    /// <summary>
    /// Dictionary.Add throws if two project drains share a Mark.
    /// </summary>
    private Dictionary<string, DrainDesignConstraint> CreateDrainDesignConstraint()
    {
        Dictionary<string, DrainDesignConstraint> constraint = new();
        foreach (var dr in _project.Drains)
        {
            var drainConstraint = dr.CreateIndividualConstraint(_project.Parameters.Design);
            constraint.Add(dr.Mark, drainConstraint);
        }

        return constraint;
    }

    /// <summary>
    /// Time of concentration is refreshed before the design and again after the iterated values are
    /// written back. If any system failed, only the first failed system's description is reported.
    /// </summary>
    public List<List<DrainOutput>> RunAnalysis()
    {
        _project.UpdateTimeConcentration();
        var constraint = CreateDrainDesignConstraint();
        var alDrainList = Adaptors<Sump, EngineDrain>.GroupEdges(_drains);

        List<DranetSystemDesign> systemStat = new();
        List<Result> results = new();

        foreach (var groupEdge in alDrainList)
        {
            DranetSystemDesign stat = DrainageSystemComputation(constraint, groupEdge);
            results.Add(stat.Result);
            systemStat.Add(stat);
        }

        List<EngineDrain> drAllList = results.SelectMany(oR => oR.DrainList).ToList();

        Dictionary<Sump, ConstraintCheckEnum>? sumpCheckList;
        Dictionary<EngineDrain, ConstraintCheckEnum>? drainCheckList;


        // The check runs over the combined drain list of all systems, so node and drain statuses
        // reflect the whole network, not one system at a time.
        DranetSystemDesign.IsOK(constraint, drAllList, out sumpCheckList, out drainCheckList, out NodeILEnd<Sump, EngineDrain> _, true);

        var res = UpdateToProject(sumpCheckList, drainCheckList, drAllList);

        var problemStat = systemStat.Where(stat => stat.Status == DesignStatusEnum.Failed).ToList();

        if (problemStat.Count != 0)
        {
            Feedback?.Invoke(this, new AnalysisFeedbackArgs(AnalysisFeedbackArgs.Type.Fail, problemStat[0].StatusDescription));
        }
        else
        {
            Feedback?.Invoke(this,
                systemStat.Any(s => s.BranchList.Any(d => !DranetSystemDesign.isH1OK(d)))
                    ? new AnalysisFeedbackArgs(AnalysisFeedbackArgs.Type.H1Warning)
                    : new AnalysisFeedbackArgs(AnalysisFeedbackArgs.Type.Success, "Analysis Success"));
        }
        _project.UpdateTimeConcentration();
        return res;
    }

    /// <summary>
    /// The local UpdateActions fills res and is handed to the network monitor's BatchUpdate, so the
    /// project edits are grouped into one batch update.
    /// </summary>
    private List<List<DrainOutput>> UpdateToProject(Dictionary<Sump, ConstraintCheckEnum>? sumpCheckList,
        Dictionary<EngineDrain, ConstraintCheckEnum>? drainCheckList, List<EngineDrain> drAllList)
    {
        List<List<DrainOutput>> res = new();
        _project.NetworkMonitor.BatchUpdate(UpdateActions);
        return res;

        void UpdateActions()
        {
            foreach (var branch in GetGroupedDrains(drAllList))
            {

                List<DrainOutput> outputBranch = new();
                // Holds the previous drain's end invert level within the branch; it is null for
                // the first drain and reset for each branch. A negative drop against the current
                // start level marks IncomingILsLower.
                InvertLevelIterateConfig? testIL = null;
                foreach (var drain in branch)
                {
                    // The check dictionaries are indexed directly, so every sump and drain in
                    // drAllList must have an entry.
                    NodeOutput startNode = new(_project.Nodes.Single(n => n.Mark == drain.StartNode.Mark), drain.StartNode,
                        sumpCheckList[drain.StartNode]);

                    NodeOutput endNode = new(_project.Nodes.Single(n => n.Mark == drain.EndNode.Mark), drain.EndNode,
                        sumpCheckList[drain.EndNode]);

                    // Status takes the first failure in order start node, end node, drain; a
                    // negative drop below then overrides it with IncomingILsLower.
                    var status = startNode.Status;
                    if (status == ConstraintCheckEnum.OK)
                    {
                        status = endNode.Status;
                    }

                    if (status == ConstraintCheckEnum.OK)
                    {
                        status = drainCheckList[drain];
                    }
                    // The project drain is updated before it is wrapped in DrainOutput below.
                    UpdateIterateValues(drain);
                    var drop = NodeILEnd<Sump, EngineDrain>.GotDrop(testIL, drain.StartNodeIL);
                    if (drop.Item2 < 0)
                        status = ConstraintCheckEnum.IncomingILsLower;

                    outputBranch.Add(new DrainOutput(_project.Drains.Single(d => d.Mark == drain.Mark), drain, startNode,
                        endNode, drop.Item2, status));
                    testIL = drain.EndNodeIL;
                }

                res.Add(outputBranch);
            }
        }
    }

    /// <summary>
    /// First tries a design with the secondary depth constraints; if that is not solvable, it
    /// redesigns without them and accepts an OK or GradientOutOfRange overall status.
    /// </summary>
    private DranetSystemDesign DrainageSystemComputation(Dictionary<string, DrainDesignConstraint> constraint,
        List<EngineDrain> groupedDr)
    {
        (DranetSystemDesign? systemDesign, DrainSizeIterationParameter3? sizeIterator) =
            DrainageSystemComputation(constraint, groupedDr, true);
        // When the constrained design succeeds, it is kept after optimizing sizes under the same
        // secondary constraints.
        if (systemDesign.Status == DesignStatusEnum.OK)
        {
            Optimization(sizeIterator, constraint, true);
            return systemDesign;
        }

        // Fallback: redesign without the secondary depth constraints and optimize under the same
        // relaxed rules.
        var (system, parameter) = DrainageSystemComputation(constraint, groupedDr, false);
        Optimization(parameter, constraint, false);
        // A gradient out of range is tolerated in the fallback; any other non-OK status fails the
        // system with that status's description.
        var res = DranetSystemDesign.IsOK(system.Constraint, system.BranchList, true).OveralStatus;
        if (res == ConstraintCheckEnum.OK || res == ConstraintCheckEnum.GradientOutOfRange)
        {
            system.Status = DesignStatusEnum.OK;
            system.StatusDescription = "";
        }
        else
        {
            system.Status = DesignStatusEnum.Failed;
            system.StatusDescription = res.Description();
        }

        return system;
    }

    /// <summary>
    /// Absolute slack used in every comparison in SpecialChecking.
    /// </summary>
    private double Tolerance => 1e-6;
    /// <summary>
    /// Returns true when the drain carries its peak flow, its velocity lies within the drain's min
    /// and max, and, if requested, both node depths lie between max(MinDepth, MinH) and MaxDepth.
    /// With capacity 0.5 m3/s, a peak of 0.5000005 passes but 0.501 fails.
    /// </summary>
    private bool SpecialChecking(EngineDrain drain, Dictionary<string, DrainDesignConstraint> constraint, bool checkSecondaryConstraint)
    {
        if (drain.PeakFlowM3s > drain.DrainCapacity + Tolerance)
        {
            return false;
        }

        if (drain.VelocityReal() < constraint[drain.Mark].MinVelocity - Tolerance || drain.VelocityReal() > constraint[drain.Mark].MaxVelocity + Tolerance)
        {
            return false;
        }

        if (checkSecondaryConstraint)
        {
            double minDepth = Math.Max(constraint[drain.Mark].MinDepth, drain.MinH) - Tolerance;
            if (drain.StartNodeDepth < minDepth
                || drain.EndNodeDepth < minDepth)
            {
                return false;
            }

            //max depth
            if (drain.StartNodeDepth > constraint[drain.Mark].MaxDepth + Tolerance
                || drain.EndNodeDepth > constraint[drain.Mark].MaxDepth + Tolerance)
            {
                return false;
            }
        }

        return true;
    }


    /// <summary>
    /// Does nothing unless OptimizeDrainSize is set. For each drain whose size is not fixed, it
    /// tries indexes from AdmissibleIndexes.Min up to, but not including, Max, and keeps the first
    /// one that passes SpecialChecking. If none passes, the original index is restored. With Min 0,
    /// Max 4 and original 3, it tries 0, 1 and 2; if 1 passes it stays at 1, and otherwise it
    /// returns to 3.
    /// </summary>
    private void Optimization(DrainSizeIterationParameter3 sizeIterator, Dictionary<string, DrainDesignConstraint> constraint, bool checkSecondaryConstraint)
    {
        if (!_project.Parameters.Design.OptimizeDrainSize)
        {
            return;
        }

        foreach (var drain in sizeIterator.BranchList)
        {
            //if the branchSize is not fix,
            //check if we can decrease the size.
            if (!drain.FixBranchSize)
            {
                IDrainRules rule = sizeIterator.DrainWithRules[drain];
                var index0 = rule.GetIndex(drain);
                bool notUpsizedRequired =false;
                for (int i = rule.AdmissibleIndexes.Min; i < rule.AdmissibleIndexes.Max; i++)
                {
                    rule.Update(drain, i);
                    notUpsizedRequired = SpecialChecking(drain, constraint, checkSecondaryConstraint);
                    //if notUpsized, stop, able to use ideal min size
                    if (notUpsizedRequired)
                       break;
                }

                if (!notUpsizedRequired)
                {
                    rule.Update(drain, index0);
                }
            }
        }
    }

    /// <summary>
    /// Builds fresh gradient and size iteration parameters for this group and runs the engine
    /// design. It returns the size iterator so that Optimization can reuse its per-drain rules.
    /// </summary>
    private Tuple<DranetSystemDesign, DrainSizeIterationParameter3> DrainageSystemComputation(
        Dictionary<string, DrainDesignConstraint> constraint,
        List<EngineDrain> brList, bool checkSecondaryConstraint)
    {
        DranetGradientParameter2 g = new(_project.Parameters.DrainTypes, brList);
        DrainSizeIterationParameter3 s = new(brList, _project.Parameters.DrainTypes,
            _project.Parameters.DrainTypes.HalfRoundIteration, _project.Parameters.DrainTypes.BlockIteration,
            new DrainRuleParams(_project.Parameters.Design.IncludeWallHeight, _project.Parameters.Design.MaxVelocity, _project.Parameters.Design.MinVelocity),
            checkSecondaryConstraint);

        // Peak flow mode is on only when PeakFlowMethod is PeakFlows.
        DranetSystemDesign res = new(new DranetGradientDrainParameter(s, g), constraint,
            _project.Parameters.Design.PeakFlowMethod == Parameters.PeakFlowMethod.PeakFlows, checkSecondaryConstraint);

        res.Design();

        return new Tuple<DranetSystemDesign, DrainSizeIterationParameter3>(res, s);
    }

    #endregion
}
