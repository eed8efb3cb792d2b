/*
 * Contract for a design parameter bound to a branch list, with hooks to initialise, adjust, test
 * whether to continue and restore original values.
 */
using DALSARIO.NodeBranchCompute.Data;
using System.Collections.Generic;

namespace DALSARIO.NodeBranchCompute.DesignParameters
{
    public interface IDesignParameter<U, T>  where U : INode
        where T : IBranch<U>
    {
        List<T> BranchList { get; }
        void Initialization(bool checkSecondaryConstraint);
        void AdjustDesignParameter();
        bool CanContinue();
        void ResetToOriginal();
    }
}
