/*
 * Bundles an overall constraint status with per-node and per-branch statuses. The constructor
 * stores the dictionaries it receives, and the properties have no setters, so these references
 * stay fixed after construction.
 */
using System.Collections.Generic;

namespace DALSARIO.NodeBranchCompute.Data
{
    /// <summary>
    /// the constraint checking result
    /// </summary>
    public class ConstraintCheckingResult<T, U>
        where T : IGravityNode
        where U : IGravityBranch<T>
    {
        public ConstraintCheckEnum OveralStatus { get; }
        public Dictionary<T, ConstraintCheckEnum> NodeStatus { get; }
        public Dictionary<U, ConstraintCheckEnum> BranchStatus { get; }

        public ConstraintCheckingResult(
            Dictionary<T, ConstraintCheckEnum> nodeStatus,
            Dictionary<U, ConstraintCheckEnum> branchStatus,
            ConstraintCheckEnum overallStatus)
        {
            OveralStatus = overallStatus;
            BranchStatus = branchStatus;
            NodeStatus = nodeStatus;
        }
    }
}
