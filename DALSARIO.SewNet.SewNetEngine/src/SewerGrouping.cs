/*
 * Splits a list of sewers into groups that share the properties' PipeType string and DiameterInMM,
 * then orders the groups. Grouping uses a private equality comparer, and ordering uses a private
 * comparer that looks at each group's first sewer.
 */
using DALSARIO.Utilities.SortAlgorithms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.SewNet.SewNetEngine
{
    public class SewerGrouping
    {

        public List<Sewer> SewerList { get; private set; }

        public SewerGrouping(params Sewer[] sewers) : this(sewers.ToList())
        {
        }
        public SewerGrouping(List<Sewer> sewerList)
        {
            SewerList = sewerList;
        }

        public List<List<Sewer>> GenerateGroup()
        {
            // A sewer joins a group only when its hash (the PipeType string hash XOR the diameter
            // hash) matches and its DiameterInMM equals the diameter of the group's key sewer.
            var groups = SewerList.GroupBy(sw => sw, new SewerEqualityComparer()).Select(oG => oG.ToList()).ToList();

            groups.Sort(new SewerOrderComparer());
            return groups;
        }


        private class SewerOrderComparer : IComparer<List<Sewer>>
        {
            public int Compare(List<Sewer> x, List<Sewer> y)
            {
                var compareWithName = new AlphanumComparator().Compare(x.GetType().Name, y.GetType().Name);
                if (compareWithName == 0)
                    return (int)(x[0].DiameterInMM - y[0].DiameterInMM);
                return compareWithName;
            }
        }
        private class SewerEqualityComparer : IEqualityComparer<Sewer>
        {
            public bool Equals(Sewer x, Sewer y)
            {
                if (x.SewerProperties.PipeType.GetType() != y.SewerProperties.PipeType.GetType()) return false;
                return IsEqual(x, y);
            }

            public int GetHashCode(Sewer obj)
            {
                return obj.SewerProperties.PipeType.GetHashCode() ^ obj.DiameterInMM.GetHashCode();
            }
            private static bool IsEqual<T>(T drain1, T drain2) where T : Sewer
            {
                return drain1.DiameterInMM == drain2.DiameterInMM;
            }
        }
    }
}
