/*
 * Contract for reworking cycles: current list, continue flag, StartMorphing.
 */
using System.Collections.Generic;

namespace DALSARIO.GraphAlgorithm.CycleCombine
{
    internal interface ICycleMorphing
    {
        List<Cycle> Cycles { get; }
        bool ShouldContinue { get; }

        List<Cycle> StartMorphing();
    }
}
