/*
 * Drives an iterative design of a gravity network of nodes and branches, with subclasses supplying
 * constraint checks, internal calculations and flow. Design builds the topology (super branches,
 * node ranking and end nodes) through SuperBranchWorker and initialises the design parameters. It
 * then loops: compute flow, update calculations, check constraints, and either stop or adjust the
 * parameters and repeat. ComputeInvertLevel2 walks RankingOrder from the lowest rank up,
 * optimising invert levels per super branch with the shared NodeMaxInvertLevel.
 * ComputeInvertLevel2 and RevertFixBranchSizeOK read the topology, so Design must run first.
 */
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.NodeBranchCompute.Constraints;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.NodeBranchCompute.DesignParameters;
using DALSARIO.NodeBranchCompute.Helpers;
using DALSARIO.NodeBranchCompute.Solvers;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Utilities.Utils;

namespace DALSARIO.NodeBranchCompute
{
    [System.Obsolete]
    public abstract class SinglyConnectedSystemDesign<U, T, V, W> : ISystemDesign<U, T, V>
        where U : IGravityNode, IMESSerialize
        where T : class, IGravityBranch<U>, IMESSerialize
        where V : IDesignParameter<U, T>
        where W : IGravityDesignConstraint<U, T>
    {
        /// <summary>
        /// NodeMaxInvertLevel starts empty. SuperBranchConnection, RankingOrder and EndNodes stay
        /// null until ComputeTopology runs inside Design.
        /// </summary>
        protected SinglyConnectedSystemDesign(V designParameters, Dictionary<string, W> constraint, bool checkSecondaryConstraint, IEqualityComparer<U> equalityComparer)
        {
            Constraint = constraint;
            DesignParameters = designParameters;
            NodeMaxInvertLevel = new Dictionary<U, double>();
            CheckSecondaryConstraint = checkSecondaryConstraint;
            this.EqualityComparer = equalityComparer;
        }

        /// <summary>
        /// Matches nodes when branches are grouped by node, for both NodeConnection and
        /// GetAllStartingNode.
        /// </summary>
        protected readonly IEqualityComparer<U> EqualityComparer;
        
        /// <summary>
        /// Every invert level solver created in InvertLevelOptimize receives this dictionary.
        /// ComputeInvertLevel2 clears it before each full pass.
        /// </summary>
        public Dictionary<U, double> NodeMaxInvertLevel { get; }

        public Dictionary<string, W> Constraint { get; protected set; }

        public abstract void IsOK(out Dictionary<U,ConstraintCheckEnum> sumpResult, out  Dictionary<T, ConstraintCheckEnum> branchResult);

        public abstract ConstraintCheckingResult<U, T> IsOK();

        /// <summary>
        /// This should be implemented by child classes : Sewer, Water
        /// </summary>
        public abstract void UpdateInternalCalculation();

        public virtual List<T> BranchList => DesignParameters.BranchList;

        /// <summary>
        /// Recomputed from BranchList on every access, so it reflects branch changes but costs a
        /// full pass each time.
        /// </summary>
        public Dictionary<U, List<T>> NodeConnection => NodeAnalysis<U, T>.ComputeConnection(BranchList, EqualityComparer);
        public Dictionary<U, List<SuperBranch<U, T>>> SuperBranchConnection { get; protected set; }

        public IEnumerable<U> EndNodes { get; protected set; }

        public SortedDictionary<int, List<U>> RankingOrder { get; protected set; }

        /// <summary>
        /// Call this to determine whether there are series.
        /// </summary>
        public List<U> GetAllStartingNode()
        {
            return GetAllStartingNode(this.DesignParameters.BranchList, EqualityComparer);
        }
        /// <summary>
        /// Call this to gete the branchlists starting node (2018.9.19) 
        /// </summary>
        public static List<U> GetAllStartingNode(List<T> branchList, IEqualityComparer<U> equalityComparer)
        {
            // A node qualifies when exactly one branch touches it and that branch starts there,
            // compared by Mark. A node where one branch starts and another ends has two entries,
            // so it is excluded.
            return NodeAnalysis<U, T>.ComputeConnection(branchList,equalityComparer)
                .Where(nodeC => nodeC.Value.Count == 1 && nodeC.Key.Mark == nodeC.Value[0].StartNode.Mark)
                .Select(nodeC => nodeC.Key).ToList();
        }

        /// <summary>
        /// The SortedDictionary yields keys in ascending order, so every node of a lower rank is
        /// optimised, and flow recomputed, before any node of the next rank.
        /// </summary>
        public void ComputeInvertLevel2()
        {
            NodeMaxInvertLevel.Clear();
            // Iterate from smallest to biggest ranking; Smaller ranking first.
            foreach (var rankingKvp in RankingOrder)
            {
                foreach (var node in rankingKvp.Value)
                {
                    ComputeInvertLevel2(node);                
                }
                ComputeFlow();
            }
        }

        /// <summary>
        /// There are three cases. A node whose only super branch starts at it is optimised on that
        /// branch and the method returns. An end node is skipped. Otherwise each super branch
        /// starting at the node is optimised, and those ending there are left alone. The start and
        /// end tests compare Mark.
        /// </summary>
        private void ComputeInvertLevel2(U startNode)
        {
            // Throws KeyNotFoundException if the node has no entry in SuperBranchConnection.
            var superBranches = this.SuperBranchConnection[startNode];
            //if single branch super branch, find the global minimum for invertlevel
            if(superBranches.Count == 1)
            {
                if(superBranches[0].StartNode.Mark == startNode.Mark)
                {
                    InvertLevelOptimize(superBranches.Single());
                    return;
                }
            }

            if (EndNodes.Count(n => n.Mark == startNode.Mark) > 0) return;

            foreach (var superBranch in superBranches.Where(br => br.StartNode.Mark == startNode.Mark))
            {
                InvertLevelOptimize(superBranch);
            }

        }

        /// <summary>
        /// Runs ILMinimizeBase first and falls back to ILMinimizeConstGradient only when the first
        /// does not report Converged. The fallback's result is not checked.
        /// </summary>
        protected virtual void InvertLevelOptimize(SuperBranch<U, T> superBranch)
        {
            var ilm = new ILMinimizeBase<U, T,W>(superBranch, Constraint, NodeMaxInvertLevel, CheckSecondaryConstraint);
            var solveCondition = ilm.Compute();
            if (solveCondition != SolveCondition.Converged)
            {
                var ilmCg = new ILMinimizeConstGradient<U, T, W>(superBranch, Constraint, NodeMaxInvertLevel, CheckSecondaryConstraint);
                ilmCg.Compute();
            }
        }       

        /// <summary>
        /// Fills SuperBranchConnection, RankingOrder and EndNodes from the current BranchList, and
        /// the topology-dependent members read these three.
        /// </summary>
        private void ComputeTopology()
        {
            var sbc = new SuperBranchWorker<U, T>(BranchList);
            sbc.ComputeConnection();
            SuperBranchConnection = sbc.SuperBranchConnection;
            RankingOrder = sbc.RankingOrder;
            EndNodes = sbc.LastNodes;
        }

        public DesignStatusEnum Status { get; set; }

        public V DesignParameters { get; protected set; }

        public string StatusDescription { get; set; }
        /// <summary>
        /// Returns ConstraintCheckEnum.OK if the branch satisfies the constraint.
        /// </summary>
        protected static ConstraintCheckEnum IsBranchOK( W constraint, T branch)
        {
            // The flag is set true first and reset to false on any failing check, so it ends true
            // only when the method returns OK.
            branch.FixBranchSizeBecauseOK = true;
            if (!branch.FixGradient)
            {
                // Compares reciprocals, so a gradient of 0.01 becomes 100. The range runs from 1 /
                // MaxGradient to 1 / MinGradient with tolerance 0.5, and this GradientReal check
                // is skipped for fixed-gradient branches.
                if (ConstraintHelper.OutOfRange(1 / branch.GradientReal,
                    1 / constraint.MaxGradient(branch), 1 / constraint.MinGradient(branch), 0.5))
                {
                    branch.FixBranchSizeBecauseOK = false;
                    return ConstraintCheckEnum.GradientOutOfRange;
                }
            }

            // Gradient is checked against the same reciprocal range whether or not the gradient is
            // fixed.
            if (ConstraintHelper.OutOfRange(1 / branch.Gradient, 1 / constraint.MaxGradient(branch),
                1 / constraint.MinGradient(branch), 0.5))
            {
                branch.FixBranchSizeBecauseOK = false;
                return ConstraintCheckEnum.GradientOutOfRange;
            }

            // For a fixed gradient, Gradient and GradientReal must also agree on the reciprocal
            // scale within tolerance 0.5.
            if (branch.FixGradient && ConstraintHelper.NotEquals(1 / branch.Gradient, 1 / branch.GradientReal, 0.5))
            {
                branch.FixBranchSizeBecauseOK = false;
                return ConstraintCheckEnum.GradientNotFollowPresetResult;
            }
            return ConstraintCheckEnum.OK;
        }

        /// <summary>
        /// Empty by default. Design and ComputeInvertLevel2 call it between steps so subclasses can
        /// refresh flows.
        /// </summary>
        public virtual void ComputeFlow()
        {
        }

        public void SetFixBranchOkToFalse(SuperBranch<U,T>superBranch)
        {
            foreach(var branch in superBranch.InternalBranches)
            {
                branch.FixBranchSizeBecauseOK = false;
            }
        }
        /// <summary>
        /// Runs the detailed check, then clears FixBranchSizeBecauseOK on every branch of each
        /// super branch that contains at least one branch failing with HardConstraintFail or
        /// GradientOutOfRange.
        /// </summary>
        public void RevertFixBranchSizeOK()
        {
            IsOK(out Dictionary<U, ConstraintCheckEnum> sumpResults, out Dictionary<T, ConstraintCheckEnum> brResults);
            var hardConstraintFailBrs = brResults.Where(br =>
                br.Value == ConstraintCheckEnum.HardConstraintFail ||
                br.Value == ConstraintCheckEnum.GradientOutOfRange).Select(br => br.Key);

            foreach (var sb in SuperBranchConnection.SelectMany(sb => sb.Value).Where(sb =>
                sb.InternalBranches.Exists(ib => hardConstraintFailBrs.Contains(ib))))
            {
                SetFixBranchOkToFalse(sb);
            }
        }
        /// <summary>
        /// Empty by default. Design calls it once, after the first Initialization and before the
        /// first ComputeFlow.
        /// </summary>
        protected virtual void ILCorrection()
        {
                       
        }

        /// <summary>
        /// For child classes setting
        /// </summary>
        protected ConstraintCheckingResult<U, T> DetailedStatus { get; private set; }

        /// <summary>
        /// Initialization runs twice, once before and once after ILCorrection and a first
        /// ComputeFlow. Each loop pass then recomputes flow, updates the subclass calculations and
        /// checks constraints. An OK result ends the design with Status OK.
        /// </summary>
        public virtual void Design()
        {
            ComputeTopology();
            Status = DesignStatusEnum.OK;
            DesignParameters.Initialization(CheckSecondaryConstraint);
            ILCorrection();     
            ComputeFlow();
            DesignParameters.Initialization(CheckSecondaryConstraint);
            while (true)
            {
                ComputeFlow();
                UpdateInternalCalculation();
                this.DetailedStatus = this.IsOK();
                var eachBranchStatus = this.DetailedStatus.BranchStatus;
                // Revert Fix branch size because OK will help in the LP process.
                switch (this.DetailedStatus.OveralStatus)
                {
                    case ConstraintCheckEnum.OK:
                        break;
                    // On these failures every branch loses FixBranchSizeBecauseOK before the
                    // parameters change. When the parameters cannot change any further, Status
                    // becomes Failed with the status description.
                    case ConstraintCheckEnum.HardConstraintFail:
                    case ConstraintCheckEnum.GradientOutOfRange:
                        BranchList.ForEach(br => br.FixBranchSizeBecauseOK = false);
                        if (!DesignParameters.CanContinue()) // is false
                        {
                            Status = DesignStatusEnum.Failed;
                            this.StatusDescription = this.DetailedStatus.OveralStatus.Description();
                            return;
                        }
                        DesignParameters.AdjustDesignParameter();
                        continue;
                    // When no more adjustments are possible here, break leaves only the switch and
                    // the break after it ends the loop, so Status stays OK.
                    case ConstraintCheckEnum.MaximumH1RatioNotOK:
                        if (!DesignParameters.CanContinue()) 
                        {
                            break;
                        }
                        DesignParameters.AdjustDesignParameter();
                        continue;
                    // Any other status is handled like a hard failure, except that the branch
                    // flags are not cleared.
                    default:
                        if (!DesignParameters.CanContinue())
                        {
                            Status = DesignStatusEnum.Failed;
                            this.StatusDescription = this.DetailedStatus.OveralStatus.Description();
                            return;
                        }
                        DesignParameters.AdjustDesignParameter();
                        continue;
                }
                // Reached only from OK or from MaximumH1RatioNotOK with no adjustments left; every
                // other path returns or continues.
                break;
            }
        }

        public bool CheckSecondaryConstraint { get; }
    }
}
