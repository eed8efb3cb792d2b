/*
 * Buckets pipe results by PipeType and DiameterMM and orders the buckets, producing one list per
 * distinct type and diameter pair. GenerateGroup groups with the nested equality comparer and then
 * sorts with the nested ordering comparer. The ordering comparer reads only the first element of
 * each group, which works because GroupBy never yields an empty group.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Utilities.SortAlgorithms;

namespace DALSARIO.LoopWin.Data
{
    public class PipeGrouping
    {
        public List<PipeOutput> PipeOutputs { get; private set; }

        public PipeGrouping(List<PipeOutput> pipeOutputs)
        {
            PipeOutputs = pipeOutputs;
        }
        public List<List<PipeOutput>> GenerateGroup()
        {
            var selectedPipes = PipeOutputs.GroupBy(dr => dr, new PipeOutputEqualityComparer())
                .Select(oG => oG.ToList()).ToList();

            selectedPipes.Sort(new PipeOutputComparer());
            return selectedPipes;
        }

        class PipeOutputComparer : IComparer<List<PipeOutput>>
        {
            public int Compare(List<PipeOutput> x, List<PipeOutput> y)
            {
                // Types compare alphanumerically; equal types fall back to diameter, so PVC 100
                // sorts before PVC 150 (100 - 150 = -50).
                int val = new AlphanumComparator().Compare(x[0].PipeType, y[0].PipeType);
                if (val == 0)
                    return (int)(x[0].DiameterMM - y[0].DiameterMM);
                return val;
            }
        }

        class PipeOutputEqualityComparer : IEqualityComparer<PipeOutput>
        {
            public bool Equals(PipeOutput x, PipeOutput y)
            {
                if (x.PipeType != y.PipeType) return false;
                if (x.DiameterMM != y.DiameterMM) return false;
                return true;
            }

            public int GetHashCode(PipeOutput obj)
            {
                // Hashes the same two fields that Equals compares, so equal pipes land in one
                // group.
                return obj.PipeType.GetHashCode() ^ obj.DiameterMM.GetHashCode();
            }
        }
    }
}
