using System.Linq;

namespace DALSARIO.DataSharing.Algorithm
{
    public abstract partial class SinglyConnectedSystemDesign<U, T, V, W>
    {
        /// <summary>
        /// Optimises the invert levels of every super branch that starts at the node; an outlet
        /// starts none.
        /// </summary>
        private void ComputeInvertLevel2(U node)
        {
            foreach (var superBranch in SuperBranchConnection[node].Where(sb => sb.StartNode.Mark == node.Mark))
                InvertLevelOptimize(superBranch);
        }
    }
}
