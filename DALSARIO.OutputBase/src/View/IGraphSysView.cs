/*
 * View that loads LongSegment groups of branches, either a whole sequence or a single group, where
 * the branch type T is tied to its node type U.
 */
using System.Collections.Generic;

using DALSARIO.NodeBranchCompute.Data;

namespace DALSARIO.OutputBase.View
{
    public interface IGraphSysView<U, T>
        where U : INode
        where T : IBranch<U>
    {
        void LoadAll(IEnumerable<LongSegment<T>> branchGroups);

        void Load(LongSegment<T> branchList);
    }
}
