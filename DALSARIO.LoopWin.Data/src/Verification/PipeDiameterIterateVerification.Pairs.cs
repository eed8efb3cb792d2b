using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.LoopWin.Data.Entities;

namespace DALSARIO.LoopWin.Data.Verification
{
    public partial class PipeDiameterIterateVerification
    {
        /// <summary>
        /// Each pair of the given pipe types, taken once, whose diameter sets (inner and outer
        /// diameters, in any order) are not the same.
        /// </summary>
        private static List<Tuple<PipeType, PipeType>> GetDistinctList(List<PipeType> types)
        {
            var pairs = new List<Tuple<PipeType, PipeType>>();
            for (int i = 0; i < types.Count; i++)
            {
                var diameters = new HashSet<(double, double)>(types[i].Diameters.Select(d => (d.InnerDiameter, d.OuterDiameter)));
                for (int j = i + 1; j < types.Count; j++)
                {
                    if (!diameters.SetEquals(types[j].Diameters.Select(d => (d.InnerDiameter, d.OuterDiameter))))
                    {
                        pairs.Add(Tuple.Create(types[i], types[j]));
                    }
                }
            }
            return pairs;
        }
    }
}
