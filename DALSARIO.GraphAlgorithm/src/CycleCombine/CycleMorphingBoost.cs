/*
 * Implements ICycleMorphing, but StartMorphing returns the stored cycles unchanged. It also
 * exposes a direct test call into the native interop and a helper that passes a cycle group's
 * distinct edges to the interop wrapper.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.GraphAlgorithm.CycleCombine
{
    internal class CycleMorphingBoost : ICycleMorphing
    {
        public List<Cycle> Cycles { get; private set; }

        /// <summary>
        /// ShouldContinue
        /// </summary>
        public bool ShouldContinue { get; private set; }

        public CycleMorphingBoost(params Cycle[] cycles)
            : this(cycles.ToList())
        { }

        public CycleMorphingBoost(List<Cycle> cycles)
        {
            // ShouldContinue is not set here, so it stays false.
            Cycles = cycles;
        }

        public int TestInterop()
        {
            return GraphBoostInterop.fnBoostGraph();
        }

        private static IEnumerable<Cycle> CallBoostLibrary(CycleGroup cycleGroup)
        {
            var firstList = cycleGroup.GetDistinctEdges();

            var retrunpath = GraphBoostInteropWrapper.FindSeparatedCycles(firstList);
            // The first element of the wrapper's result is dropped.
            return retrunpath.Skip(1);


        }

        public List<Cycle> StartMorphing()
        {
            return Cycles;
        }
    }
}
