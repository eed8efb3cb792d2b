/*
 * Designs a network of drains joined at sumps on top of the shared singly-connected design base.
 * Each drain's invert levels and gradient are recorded at construction, so failed drains can be
 * put back after a failed Design. ComputeFlow visits sumps in the depth order of a breadth-first
 * computer and pushes cumulative CA, concentration time and peak flow from incoming drains into
 * outgoing ones. IsOK runs a fixed sequence of per-drain checks, and the static overload reduces
 * the results to one overall status in which sump results outrank drain results.
 */
using DALSARIO.DataSharing.Algorithm;
using DALSARIO.Dranet.DranetEngine.DesignParameters;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.NodeBranchCompute;
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.NodeBranchCompute.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Dranet.DranetEngine
{
    public class DranetSystemDesign : DataSharing.Algorithm.SinglyConnectedSystemDesign<Sump, Drain, IDranetDesignParameter, DrainDesignConstraint>
    {
        /// <summary>
        /// Record the original drain design parameter because the drain design parameter maybe modified
        /// during the drain design process, if the design failed, the original drain will be reset to its original
        /// parameter
        /// </summary>
        private readonly Dictionary<string, OriginalDrainSetting> _originalSetting;
        /// <summary>
        /// Set only at the end of Design, after any restore, so it holds the levels that were
        /// actually kept.
        /// </summary>
        public Result Result { get; private set; }

        class OriginalDrainSetting
        {
            public double StartIL { get; set; }
            public double EndIL { get; set; }
            public double Gradient { get; set; }

            public OriginalDrainSetting(double startIL, double endIL, double gradient)
            {
                StartIL = startIL;
                EndIL = endIL;
                Gradient = gradient;
            }
        }

        /// <summary>
        /// Keyed by Mark, so two drains with the same Mark make Dictionary.Add throw.
        /// </summary>
        private static Dictionary<string, OriginalDrainSetting> GetOriginalSetting(List<Drain> drs)
        {
            Dictionary<string, OriginalDrainSetting> track = new Dictionary<string, OriginalDrainSetting>();
            foreach (Drain dr in drs)
            {
                track.Add(dr.Mark, new OriginalDrainSetting(dr.StartNodeIL.InvertLevel,  dr.EndNodeIL.InvertLevel, dr.Gradient));
            }
            return track;
        }

        public DranetSystemDesign(IDranetDesignParameter designParameter, Dictionary<string, DrainDesignConstraint> constraint, bool peakFlowCummulativeMethod, bool checkSecondaryConstraint) : base(designParameter, constraint, checkSecondaryConstraint, new MarkEqualityComparer<Sump>())
        {
            // Taken before any design step runs, so it holds the levels and gradient as the user
            // entered them.
            _originalSetting = GetOriginalSetting(designParameter.BranchList);
            PeakFlowCumulativeMethod = peakFlowCummulativeMethod;
        }

        /// <summary>
        /// Copied onto every downstream drain during SetDrainPeakFlow.
        /// </summary>
        public bool PeakFlowCumulativeMethod { get; set; }

        /// <summary>
        /// Margin of 1e-6 used in the level, depth, velocity and capacity comparisons so rounding
        /// noise does not turn a pass into a failure.
        /// </summary>
        private static double Tolerance = 0.000001;
        public override ConstraintCheckingResult<Sump, Drain> IsOK() => IsOK(Constraint, BranchList, CheckSecondaryConstraint);

        public override void ComputeFlow()
        {
            Compute((compute, sump) => SetDrainPeakFlow(compute, sump));
        }

        /// <summary>
        /// Drains that passed, or whose size was fixed because they passed, keep their designed
        /// levels, and cascading drains are never touched. When the gradient is fixed and only one
        /// end iterates, that end is rebuilt from the restored end and the recorded gradient. For
        /// example, an end IL of 10.0, a length of 50 and a gradient of 0.002 give a start IL of
        /// 10.1.
        /// </summary>
        private void UpdateToOriginalSetting()
        {
            foreach (Drain dr in BranchList)
            {
                if (!(DetailedStatus.BranchStatus[dr] == ConstraintCheckEnum.OK ||
                      DetailedStatus.BranchStatus[dr] == ConstraintCheckEnum.DIMENSION_FIXED_BECAUSE_OK) && dr.CascadeDrainInfo == null)
                {
                    if (!dr.StartNodeIL.Iterate) dr.StartNodeIL.InvertLevel = _originalSetting[dr.Mark].StartIL; //did not change parameter still failed, shouldn't change
                    if (!dr.EndNodeIL.Iterate) dr.EndNodeIL.InvertLevel = _originalSetting[dr.Mark].EndIL;
                    if (dr.FixGradient)
                    {
                        if (!dr.EndNodeIL.Iterate && dr.StartNodeIL.Iterate)
                        {
                            dr.StartNodeIL.InvertLevel = dr.EndNodeIL.InvertLevel + dr.Length * _originalSetting[dr.Mark].Gradient;
                        }
                        else if (!dr.StartNodeIL.Iterate && dr.EndNodeIL.Iterate) dr.EndNodeIL.InvertLevel = dr.StartNodeIL.InvertLevel - dr.Length * _originalSetting[dr.Mark].Gradient;
                    }
                }
            }
        }

        /// <summary>
        /// Only drains implementing IOpenEndDrain get their levels corrected.
        /// </summary>
        protected override void ILCorrection()
        {
            foreach (Drain dr in BranchList)
                if (dr is IOpenEndDrain) ILCorrection(dr);
        }

        /// <summary>
        /// A free start is set to MinH below ground, e.g. ground 12.0 with MinH 0.5 gives 11.5. An
        /// end IL is set only when the start is also free.
        /// </summary>
        private void ILCorrection(Drain hr)
        {
            if (hr.StartNodeIL.FixCondition == NodeFixOption.Free)
            {
                hr.StartNodeIL.InvertLevel = hr.StartNode.GroundLevel - hr.MinH;
                if (hr.EndNodeIL.FixCondition == NodeFixOption.Free)
                {
                    //construct a fake drain
                    if (CascadingDrainDesign.FindDrainType(Constraint, hr) ==
                        CascadingDrainDesign.DrainType.Cascading)
                    {
                        CascadingDrain drainTest = CascadingDrainDesign.ConstructCascadingDrain(Constraint, hr, hr.Gradient,
                            hr.StartNodeIL.InvertLevel);
                        // The end level of a cascading drain is whatever the trial cascade built
                        // from the new start level reaches.
                        hr.EndNodeIL.InvertLevel = drainTest.LastIL();
                    }
                    else
                    {
                        // The deeper of the graded level and the cover-limited level wins. For
                        // example, 11.5 − 100 × 0.005 = 11.0 against an end ground of 11.3 − 0.5 =
                        // 10.8 gives 10.8.
                        hr.EndNodeIL.InvertLevel = Math.Min(hr.StartNodeIL.InvertLevel - hr.Length * hr.Gradient,
                            hr.EndNode.GroundLevel - hr.MinH);
                    }
                }
            }
        }

        public override void Design()
        {
            // The restore below needs the final DetailedStatus and Status that the base design
            // leaves behind.
            base.Design();
            if (Status == DesignStatusEnum.Failed)
            {
                UpdateToOriginalSetting();
            }
            Result = new Result(BranchList);
        }

        /// <summary>
        /// Sumps are visited depth by depth in ascending key order, as the SortedDictionary gives
        /// them. SetDrainPeakFlow reads cumulative values from drains ending at each sump, so those
        /// drains must already have been processed at an earlier depth.
        /// </summary>
        private void Compute(Action<BreadthFirstOrderCompute<Sump, Drain>, Sump> updateVariables)
        {
            BreadthFirstOrderCompute<Sump, Drain> computer = new BreadthFirstOrderCompute<Sump, Drain>(BranchList, null);
            IEnumerable<Sump> endNodes = computer.LastNodes();
            SortedDictionary<int, List<Sump>> nodeOrderList = computer.GetRerverseOrder(endNodes);
            foreach (int depth in nodeOrderList.Keys)
                foreach (Sump sump in nodeOrderList[depth])
                    updateVariables(computer, sump);
        }

        public override void UpdateInternalCalculation()
        {
            ComputeInvertLevel2();
        }

        protected override void InvertLevelOptimize(SuperBranch<Sump, Drain> superBranch)
        {
            // Each super branch gets its own cascading design, limited by the per-node maximum
            // invert levels.
            CascadingDrainDesign cascadingDrainDesign = new CascadingDrainDesign(superBranch, Constraint, NodeMaxInvertLevel, CheckSecondaryConstraint);
            cascadingDrainDesign.Design();
        }

        private void SetDrainPeakFlow(BreadthFirstOrderCompute<Sump, Drain> compute, Sump sump)
        {
            // Drains whose end node is this sump are the incoming ones. An empty list means the
            // sump starts the network.
            List<Drain> drainUp = compute.NodeConnection[sump].Where(drain1 => drain1.EndNode == sump).ToList();
            foreach (Drain drainDownstream in compute.NodeConnection[sump].Where(drain1 => drain1.StartNode == sump))
            {
                drainDownstream.PeakFlowCummulativeMethod = PeakFlowCumulativeMethod;
                // For example, an own CA of 0.2 with ratio 1 and incoming cumulative CAs of 0.3
                // and 0.5 gives 1.0.
                drainDownstream.CulmulativeCA = drainDownstream.CA + drainDownstream.PrevFlowRatio * drainUp.Sum(drain => drain.CulmulativeCA);
                // The longest incoming raw concentration time is carried on, or 0 when nothing
                // flows in.
                drainDownstream.PreviousConcentrationTime = drainUp.Count == 0 ? 0 : drainUp.Max(dd => dd.RawTc);
                if (drainUp.Count != 0)
                {
                    double preDrainPeakFlow = drainUp.Sum(prevDrain => prevDrain.PeakFlowM3s);
                    // The combined incoming peak flow is scaled by the drain's PrevFlowRatio, e.g.
                    // 0.4 + 0.6 at a ratio of 0.5 gives 0.5.
                    drainDownstream.PerviousPeakFlowM3s = drainDownstream.PrevFlowRatio * preDrainPeakFlow;
                }
                else drainDownstream.PerviousPeakFlowM3s = 0;
            }
        }

        /// <summary>
        /// The node IL computer produced by the static overload is thrown away here.
        /// </summary>
        public override void IsOK(out Dictionary<Sump, ConstraintCheckEnum> sumpResult, out Dictionary<Drain, ConstraintCheckEnum> branchResult) => IsOK(Constraint, BranchList, out sumpResult, out branchResult, out var drainNodeIlMaxComputer, CheckSecondaryConstraint);

        /// <summary>
        /// Sump status is examined first because fixing a sump changes the drains attached to it. A
        /// drain status other than OK and DIMENSION_FIXED_BECAUSE_OK is reported ahead of any
        /// dimension-fixed status.
        /// </summary>
        public static ConstraintCheckingResult<Sump, Drain> IsOK(Dictionary<string, DrainDesignConstraint> constraint, List<Drain> drainList, bool checkSecondaryConstraint)
        {
            IsOK(constraint, drainList, out var sumpStatus, out var dainStatus, out var drainInvertLevelComputer, checkSecondaryConstraint);
            var sumpResult = sumpStatus.Values.FirstOrDefault(check => check != ConstraintCheckEnum.OK);
            //sump check first, regard sumpStatus to be the higher priority, as once fixed, the branch will be affected.

            if (sumpResult != ConstraintCheckEnum.OK)
            {
                return new ConstraintCheckingResult<Sump, Drain>(sumpStatus, dainStatus, sumpResult);
            }

            var drainResult = dainStatus.Values.Where(check => check != ConstraintCheckEnum.OK).ToList();
            var drainCheckResult = drainResult.FirstOrDefault(check => check != ConstraintCheckEnum.DIMENSION_FIXED_BECAUSE_OK);//dimension fixed not failure
            if (drainCheckResult == ConstraintCheckEnum.OK)
            {
                return new ConstraintCheckingResult<Sump, Drain>(sumpStatus, dainStatus, drainResult.FirstOrDefault());
            }

            return new ConstraintCheckingResult<Sump, Drain>(sumpStatus, dainStatus, drainCheckResult);
        }

        /// <summary>
        /// All four checks always run and each failure overwrites the previous one, so the last
        /// failing check is reported: cover depth, then dimension, then capacity, then H1 ratio.
        /// Every failure also clears FixBranchSizeBecauseOK.
        /// </summary>
        private static ConstraintCheckEnum DimensionChecking(DrainDesignConstraint constraint, Drain drain, bool checkSecondaryConstraint)
        {
            ConstraintCheckEnum result = ConstraintCheckEnum.OK;

            //height / width ratio check

            if (checkSecondaryConstraint && !isH1OK(drain))
            {
                drain.FixBranchSizeBecauseOK = false;
                result = ConstraintCheckEnum.MaximumH1RatioNotOK;
            }

            // Peak flow must exceed capacity by more than the tolerance to fail.
            if (ConstraintHelper.BiggerThan(drain.PeakFlowM3s, drain.DrainCapacity + Tolerance))
            {
                drain.FixBranchSizeBecauseOK = false;
                result = ConstraintCheckEnum.PeakFlowHigherThanCapacity;
            }
            if (!drain.IsDimensionOK())
            {
                drain.FixBranchSizeBecauseOK = false;
                result = ConstraintCheckEnum.DimensionNotOK;
            }

            if (drain is ICloseCoverDrain cov && cov.CoverDepth + Tolerance < constraint.MinimumCoverCulvert)
            {
                cov.FixBranchSizeBecauseOK = false;
                result = ConstraintCheckEnum.LessThanMinDepth;
            }

            return result;
        }

        /// <summary>
        /// A sump with no computed maximum passes. Otherwise the start IL may exceed that maximum
        /// by at most the tolerance, e.g. a maximum of 10.0 accepts 10.0000005 but rejects 10.001.
        /// </summary>
        private static ConstraintCheckEnum ILCheck(Dictionary<Sump, double> ilMax, Sump startSump, InvertLevelIterateConfig startSumpIL)
        {
            //starting sump invert level is greater than all possible invert level value
            if (!ilMax.ContainsKey(startSump)) return ConstraintCheckEnum.OK;
            if (!(ilMax[startSump] >= startSumpIL.InvertLevel - Tolerance))
                return ConstraintCheckEnum.IncomingILsLower;
            return ConstraintCheckEnum.OK;
        }

        /// <summary>
        /// Every drain's Mark must be a key in constraint, or the lookup throws. The checks for
        /// each drain run in order (branch, velocity, minimum depth, maximum depth, dimension,
        /// start IL), and the first failure is returned. The two depth checks run only when
        /// checkSecondaryConstraint is set. Every distinct sump at either end of a drain is given
        /// an OK status.
        /// </summary>
        public static void IsOK(Dictionary<string, DrainDesignConstraint> constraint, List<Drain> drainList, out Dictionary<Sump, ConstraintCheckEnum> sumpStatus, out Dictionary<Drain, ConstraintCheckEnum> drainStatus, out NodeILEnd<Sump, Drain> nodeILEndComputer, bool checkSecondaryConstraint = true)
        {
            nodeILEndComputer = new NodeILEnd<Sump, Drain>(drainList);
            nodeILEndComputer.MinimumILComputation();
            var nodeILLevel = nodeILEndComputer.NodeILs;
            //check branch constraint
            //result of branch constraint check precedes flow check
            //if branch check passed, then perform min/max velocity check for checking drain
            drainStatus = drainList.ToDictionary(dr => dr, drain =>
            {
                var result = IsBranchOK(constraint[drain.Mark], drain);

                if (result != ConstraintCheckEnum.OK) return result;

                //min velocity, max velocity parameter only for drain
                if (ConstraintHelper.SmallerThan(drain.VelocityReal() + Tolerance, constraint[drain.Mark].MinVelocity)
                    || ConstraintHelper.BiggerThan(drain.VelocityReal() - Tolerance, constraint[drain.Mark].MaxVelocity))
                {
                    drain.FixBranchSizeBecauseOK = false;
                    return ConstraintCheckEnum.VelocityOutOfRange;
                }

                if (checkSecondaryConstraint)
                {
                    // Both ends must be at least as deep as the larger of the constraint's
                    // MinDepth and the drain's own MinH.
                    if (ConstraintHelper.SmallerThan(drain.StartNodeDepth + Tolerance, Math.Max(constraint[drain.Mark].MinDepth, drain.MinH)) ||
                        ConstraintHelper.SmallerThan(drain.EndNodeDepth + Tolerance, Math.Max(constraint[drain.Mark].MinDepth, drain.MinH)))
                    {
                        return ConstraintCheckEnum.LessThanMinDepth;
                    }
                }

                if (checkSecondaryConstraint)
                {
                    if (ConstraintHelper.BiggerThan(drain.StartNodeDepth - Tolerance, constraint[drain.Mark].MaxDepth) ||
                        ConstraintHelper.BiggerThan(drain.EndNodeDepth - Tolerance, constraint[drain.Mark].MaxDepth))
                    {
                        return ConstraintCheckEnum.MoreThanMaxDepth;
                    }
                }

                var dimensionResult = DimensionChecking(constraint[drain.Mark], drain, checkSecondaryConstraint);

                if (dimensionResult != ConstraintCheckEnum.OK) return dimensionResult;

                var ilResult = ILCheck(nodeILLevel, drain.StartNode, drain.StartNodeIL);
                if (ilResult == ConstraintCheckEnum.OK) return ConstraintCheckEnum.OK;
                return ilResult;
            });
            var sumps = drainList.SelectMany(dr => new List<Sump>() { dr.StartNode, dr.EndNode }).Distinct();
            sumpStatus = sumps.ToDictionary(sump => sump, sump => ConstraintCheckEnum.OK);
        }

        /// <summary>
        /// Only HalfRound and BlockDrain have a height-to-width limit. For example, W1 0.6 at a
        /// ratio of 1.5 allows H1 up to 0.9, and every other drain type passes.
        /// </summary>
        public static Boolean isH1OK(Drain drain)
        {
            if (drain is HalfRound hr)
                if (ConstraintHelper.BiggerThan(hr.H1, hr.H1Ratio * hr.W1)) return false;
            if (drain is BlockDrain bd)
                if (ConstraintHelper.BiggerThan(bd.H1, bd.H1Ratio * bd.W1)) return false;
            return true;
        }
    }
}
