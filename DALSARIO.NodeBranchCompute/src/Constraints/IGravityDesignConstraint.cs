/*
 * Design limits for gravity branches: depth and velocity bounds are single values, while gradient
 * bounds are asked for per branch. MinDepth is read-only.
 */
using DALSARIO;
using DALSARIO.NodeBranchCompute;
using DALSARIO.NodeBranchCompute.Data;

namespace DALSARIO.NodeBranchCompute.Constraints
{
    public interface IGravityDesignConstraint<U, T> where U : IGravityNode
        where T : IGravityBranch<U>
    {
        double MinDepth { get; }
        double MaxDepth { get; set; }
        double MinVelocity { get; set; }
        double MaxVelocity { get; set; }
        double MinGradient(T branch);
        double MaxGradient(T branc);
    }
}
