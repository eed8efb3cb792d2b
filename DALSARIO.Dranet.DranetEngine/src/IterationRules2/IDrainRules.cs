/*
 * Per-drain iteration rules: Initialize takes a drain and a secondary-constraint flag, then
 * Iterate, CanContinue and Update work by index, AdmissibleIndexes bounds those indexes, and
 * GetIndex maps a drain to one.
 */
using System;
using System.Collections.Generic;
using DALSARIO.NodeBranchCompute.Iteration;
using DALSARIO.Dranet.DranetEngine.DrainInfo;

namespace DALSARIO.Dranet.DranetEngine.IterationRules2
{
    public interface IDrainRules
    {
        Drain DrainOriginal { get; }
        void Initialize(Drain drain, Boolean checkSecondaryConstraint);
        List<double> Iterate(Drain drain);
        Boolean CanContinue(Drain drain);
        Boolean Update(Drain drain, int currIndex);
        IntIterationRange AdmissibleIndexes { get; }
        int GetIndex(Drain drain);
    }
}
