/*
 * Designs a singly connected gravity network by iterating until its constraint check passes or the
 * design parameters can go no further. Design builds the topology first, which fills
 * SuperBranchConnection, RankingOrder and EndNodes; ComputeInvertLevel2 and RevertFixBranchSizeOK
 * rely on those being set. Each pass recomputes flow, refreshes internal calculations, checks
 * constraints and then either stops or adjusts the parameters. Branch flags named
 * FixBranchSizeBecauseOK are set by IsBranchOK and cleared whenever a gradient check fails.
 * NodeMaxInvertLevel is shared by reference with the invert-level minimizers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.NodeBranchCompute;
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.NodeBranchCompute.Constraints;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.NodeBranchCompute.DesignParameters;
using DALSARIO.NodeBranchCompute.Helpers;
using DALSARIO.NodeBranchCompute.Solvers;
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities.Utils;

namespace DALSARIO.DataSharing.Algorithm
{
    public abstract partial class SinglyConnectedSystemDesign<U, T, V, W> : ISystemDesign<U, T, V>
        where U : IGravityNode,IMESSerialize
        where T : class, IGravityBranch<U>,IMESSerialize
        where V : IDesignParameter<U, T>
        where W : IGravityDesignConstraint<U,T>
    {
        protected readonly IEqualityComparer<U> EqualityComparer;
        /// <summary>
        /// Cleared at the start of each ComputeInvertLevel2 run and handed to both minimizers,
        /// which read and write the same dictionary.
        /// </summary>
        public Dictionary<U, InvertLevelIterateConfig> NodeMaxInvertLevel { get; } 
        public Dictionary<string, W> Constraint { get; protected set; }
        public virtual List<T> BranchList => DesignParameters.BranchList;


        /// <summary>
        /// Rebuilt from BranchList on every access, so repeated reads repeat the connection
        /// analysis.
        /// </summary>
        public Dictionary<U, List<T>> NodeConnection => NodeAnalysis<U, T>.ComputeConnection(BranchList, EqualityComparer);
        public Dictionary<U, List<SuperBranch<U, T>>> SuperBranchConnection { get; protected set; }
          
        public IEnumerable<U> EndNodes { get; protected set; }
        public SortedDictionary<int, List<U>> RankingOrder { get; protected set; } 

        public List<U> GetAllStartingNode()
        {
            return GetAllStartingNode(DesignParameters.BranchList, EqualityComparer);
        }

        public abstract void IsOK(out Dictionary<U, ConstraintCheckEnum> sumpResult,
            out Dictionary<T, ConstraintCheckEnum> branchResult);

        public abstract ConstraintCheckingResult<U, T> IsOK();
        public abstract void UpdateInternalCalculation();

        /// <summary>
        /// Returns every node touched by exactly one branch; a node joined by two or more branches
        /// is excluded.
        /// </summary>
        public static List<U> GetAllStartingNode(List<T> branchList, IEqualityComparer<U> equalityComparer)
        {
            return NodeAnalysis<U, T>.ComputeConnection(branchList, equalityComparer)
                .Where(nodeC => nodeC.Value.Count == 1).Select(nodeC => nodeC.Key).ToList();
        }

        protected SinglyConnectedSystemDesign(V designParameters, Dictionary<string, W> constraint,
            bool checkSecondaryConstraint, IEqualityComparer<U> equalityComparer)
        {
            Constraint = constraint;
            DesignParameters = designParameters;
            NodeMaxInvertLevel = new Dictionary<U, InvertLevelIterateConfig>();
            CheckSecondaryConstraint = checkSecondaryConstraint;
            EqualityComparer = equalityComparer;
        }

        /// <summary>
        /// RankingOrder is only assigned by ComputeTopology, so Design must run first or the
        /// foreach meets null and throws.
        /// </summary>
        public void ComputeInvertLevel2()
        {
            NodeMaxInvertLevel.Clear();

            //Compute all node's invertLevel based on the current hydraulic gradient
            foreach (var rankingToNodes in RankingOrder)
            {               
                // Nodes are processed rank by rank in ascending key order, and flow is recomputed
                // after each rank so later ranks see updated flows.
                foreach (U node in rankingToNodes.Value)
                    ComputeInvertLevel2(node);
                ComputeFlow();
            }
        }
        /// <summary>
        /// Tries the general minimizer first and falls back to the constant-gradient solver
        /// whenever the result is anything other than Converged.
        /// </summary>
        protected virtual void InvertLevelOptimize(SuperBranch<U, T> superBranch)
        {
            var minimizer = new ILMinimizeBase<U, T, W>(superBranch, Constraint, NodeMaxInvertLevel, CheckSecondaryConstraint);
            var result = minimizer.Compute();
            if (result != SolveCondition.Converged)
            {
                ILMinimizeConstGradient<U, T, W> ILMinimizeConstGradient =
                    new ILMinimizeConstGradient<U, T, W>(superBranch, Constraint, NodeMaxInvertLevel, CheckSecondaryConstraint);
                ILMinimizeConstGradient.Compute();
            }
        }

        private void ComputeTopology()
        {
            var tc = new SuperBranchWorker<U, T>(BranchList);
            tc.ComputeConnection();
            SuperBranchConnection = tc.SuperBranchConnection;
            RankingOrder = tc.RankingOrder;
            EndNodes = tc.LastNodes;
        }
        public DesignStatusEnum Status { get; set; }
        public V DesignParameters { get; protected set; }
        public string StatusDescription { get; set; }

        /// <summary>
        /// Sets the flag to true up front and clears it on any failure, so a branch is flagged only
        /// when it returns OK.
        /// </summary>
        protected static ConstraintCheckEnum IsBranchOK(W constraint, T branch)
        {
            branch.FixBranchSizeBecauseOK = true;
            // Compares reciprocal gradients; for example MaxGradient 0.01 and MinGradient 0.002
            // give the range 100 to 500, so a real gradient of 0.001 (1000) falls outside. A zero
            // gradient gives an infinite reciprocal in double arithmetic.
            if (!branch.FixGradient && ConstraintHelper.OutOfRange((1 / branch.GradientReal), 1 / constraint.MaxGradient(branch), 1 / constraint.MinGradient(branch), 0.5))
            {
                branch.FixBranchSizeBecauseOK = false;
                //Since GradientOutOfRange overide the other, so will need to process it first
                return ConstraintCheckEnum.GradientOutOfRange;
            }
            // Unlike the check above, this one runs whether or not the gradient is fixed, and uses
            // Gradient rather than GradientReal.
            if (ConstraintHelper.OutOfRange((1 / branch.Gradient), (1 / constraint.MaxGradient(branch)), (1 / constraint.MinGradient(branch)), 0.5))
            {
                branch.FixBranchSizeBecauseOK = false;
                return ConstraintCheckEnum.GradientOutOfRange;
            }
            // A fixed gradient must match the real one within the same reciprocal tolerance,
            // otherwise it is reported as GradientNotFollowPresetResult.
            if (branch.FixGradient && ConstraintHelper.NotEquals((1 / branch.Gradient), (1 / branch.GradientReal), 0.5))
            {
                branch.FixBranchSizeBecauseOK = false;
                return ConstraintCheckEnum.GradientNotFollowPresetResult;
            }
            return ConstraintCheckEnum.OK;
        }

        public virtual void ComputeFlow()
        {
           
        }

        public void SetFixBranchOkToFalse(SuperBranch<U, T> superBranch)
        {
            foreach (T ib in superBranch.InternalBranches)
            {
                ib.FixBranchSizeBecauseOK = false;
            }
        }

        public void RevertFixBranchSizeOK()
        {
            // Only the branch results are used; the node results are discarded.
            IsOK(out var hardConnectedNodes, out var branches);

            // Both GradientOutOfRange and GradientNotFollowPresetResult count as hard failures here, matching
            // how Design treats them.
            var hardConstraintFailBrs = branches.Where(br => br.Value == ConstraintCheckEnum.GradientOutOfRange || br.Value == ConstraintCheckEnum.GradientNotFollowPresetResult).Select(br => br.Key);
            foreach (var sb in SuperBranchConnection.SelectMany(sb => sb.Value))
            {
                // One failing internal branch is enough to clear the flag on every internal branch
                // of its super branch.
                if (sb.InternalBranches.Exists(ib => hardConstraintFailBrs.Contains(ib)))
                {
                    SetFixBranchOkToFalse(sb);
                }
            }
        }

        protected virtual void ILCorrection()
        {
        }



        protected ConstraintCheckingResult<U,T> DetailedStatus { get; private set; }

        public virtual void Design()
        {
            //Compute Topology
            ComputeTopology();
            Status = DesignStatusEnum.OK;
            // Initialization runs again after ILCorrection and the first ComputeFlow, so the loop
            // starts from parameters initialized against the corrected state.
            DesignParameters.Initialization(CheckSecondaryConstraint);

            ILCorrection();
            ComputeFlow();
            DesignParameters.Initialization(CheckSecondaryConstraint);
            while (true)
            {
                ComputeFlow();
                UpdateInternalCalculation();
                DetailedStatus = IsOK();
                var overallStatus = DetailedStatus.OveralStatus;
                switch (overallStatus)
                {
                    case ConstraintCheckEnum.OK:
                    {
                        return;
                    }
                    case ConstraintCheckEnum.GradientOutOfRange:
                    case ConstraintCheckEnum.GradientNotFollowPresetResult:
                    {
                        // Every branch loses its flag, not just the failing ones.
                        BranchList.ForEach(br => { br.FixBranchSizeBecauseOK = false; });
                        break;
                    }
                }

                // Any status other than OK, including the gradient failures after their flags are
                // reset, reaches this point.
                if (DesignParameters.CanContinue())
                {
                    DesignParameters.AdjustDesignParameter();
                }
                else
                {
                    // Running out of iterations returns without setting Failed, so Status stays
                    // OK.
                    if (overallStatus == ConstraintCheckEnum.ExceedMaxIteration)
                        return;
                    // The status description is derived from the last constraint result.
                    Status = DesignStatusEnum.Failed;
                    StatusDescription = overallStatus.Description();
                    return;
                }
            }
        }
        public bool CheckSecondaryConstraint { get; }
    }
}
