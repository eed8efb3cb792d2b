/*
 * Sorts a list of sewers into output groups that share pipe type and diameter, then orders the
 * groups. GenerateGroup buckets the sewers with the nested equality comparer and sorts the
 * resulting lists with the nested list comparer, which reads only each group's first sewer.
 */
using DALSARIO.Utilities.SortAlgorithms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.SewNet.Data.Compatibility
{
    public class SewerGroup
    {
        public List<Sewer> PipeOutputs { get; private set; }

        public SewerGroup(List<Sewer> pipeOutputs)
        {
            this.PipeOutputs = pipeOutputs;
        }

        public List<List<Sewer>> GenerateGroup()
        {
            // GroupBy yields no empty group, so x[0] always exists in the comparer.
            var sewerGroup = PipeOutputs.GroupBy(dr => dr, new PipeOutputEqualityComparer()).Select(oG => oG.ToList()).ToList();
            sewerGroup.Sort(new PipeOutputComparer());
            return sewerGroup;
        }

        private class PipeOutputComparer : IComparer<List<Sewer>>
        {
            public int Compare(List<Sewer> x, List<Sewer> y)
            {
                
                // The type names are compared alphanumerically first.
                var tmp = new AlphanumComparator().Compare(x[0].PipeType, y[0].PipeType);
                if (tmp == 0)
                {
                    // For the same type, the diameter difference is cast to int, which truncates:
                    // 200 and 200.4 compare equal, while 150 sorts before 200.
                    return (int)(x[0].Diameter - y[0].Diameter);
                }
                else
                {
                    return tmp;
                }
            }
        }

        private class PipeOutputEqualityComparer : IEqualityComparer<Sewer>
        {
            public bool Equals(Sewer x, Sewer y)
            {
                if (x.PipeType != y.PipeType)
                {
                    return false;
                }
                if (x.Diameter != y.Diameter)
                {
                    return false;
                }
                return true;
            }

            public int GetHashCode(Sewer obj)
            {
                // Combines the same two fields that Equals compares, so equal sewers get equal
                // hashes.
                return obj.PipeType.GetHashCode() ^ obj.Diameter.GetHashCode();
            }
        }
    }
}
