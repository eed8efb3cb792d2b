/*
 * Orders pipe connections for computation. Those with defined external sources come first, then
 * those without undefined external sources, then those with fewer internal sources before those
 * with more.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.LoopWin.Engine.ConnectionAnalysis
{
    //Sort pipe group to compute
    internal class PipeComparer : IComparer<PipeConnection>
    {
        public static PipeComparer Create()
        {
            return new PipeComparer();
        }
        public int Compare(PipeConnection x, PipeConnection y)
        {
            if (x.DefinedExtSources.Count == 0 && y.DefinedExtSources.Count > 0)
                return 1;
            if (x.DefinedExtSources.Count > 0 && y.DefinedExtSources.Count == 0)
                return -1;
            if (x.UndefinedExtSources.Count > 0 && y.UndefinedExtSources.Count == 0)
                return 1;
            if (x.UndefinedExtSources.Count == 0 && y.UndefinedExtSources.Count > 0)
                return -1;
            // Example: two connections that both have defined external sources and no undefined
            // ones, holding 2 and 3 internal sources, compare as -1, so the one with 2 goes first.
            if (x.IntSources.Count > y.IntSources.Count)
                return 1;
            if (x.IntSources.Count < y.IntSources.Count)
                return -1;
            return 0;
        }
    }
}
