/*
 * Repeatedly runs a fresh CycleWorker over the current cycle list, passing the round number, until
 * Trim reports no more work or 100 rounds have run. Each round's trimmed list becomes the next
 * round's input.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.GraphAlgorithm.CycleCombine
{
    internal class CycleMorphing
    {
        private const int MaxLoop = 100;
        public List<Cycle> Cycles { get; private set; }

        public bool ShouldContinue { get; private set; }

        public CycleMorphing(params Cycle[] cycles)
            : this(cycles.ToList())
        {

        }
        public CycleMorphing(List<Cycle> cycles)
        {
            this.Cycles = cycles;
            ShouldContinue = true;
        }

        /// <summary>
        /// Start combining cycles to have acceptable result
        /// </summary>
        public List<Cycle> StartMorphing()
        {
            int currTime = 0;

            // An empty input returns the same list instance, and ShouldContinue stays true.
            if (Cycles.Count == 0) { return Cycles; }

            // The workers get a copy, so the list held in Cycles is not the one handed to the
            // first CycleWorker.
            List<Cycle> cycles = new List<Cycle>(Cycles);

            do
            {
                CycleWorker cw = new CycleWorker(cycles);
                cw.Init();
                // Trim's Key decides whether another round runs, and its Value is the cycle list
                // carried forward.
                var trimResult = cw.Trim(currTime);
                ShouldContinue = trimResult.Key;
                cycles = trimResult.Value;
                currTime++;
            } while (ShouldContinue && currTime < MaxLoop);

            return cycles;
        }
    }
}
