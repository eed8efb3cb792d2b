/*
 * Groups drains that share the same runtime type and the same property values, then orders the
 * groups. GenerateGroup uses the nested equality comparer to form the groups and the nested list
 * comparer to sort them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Utilities.SortAlgorithms;
using DALSARIO.Dranet.DranetEngine.DrainInfo;

namespace DALSARIO.Dranet.DranetEngine
{
    public class DrainGrouping
    {
        public List<Drain> DrainList { get; private set; }

        public DrainGrouping(params Drain[] drains) : this(drains.ToList()) { }

        public DrainGrouping(List<Drain> drainList)
        {
            DrainList = drainList;
        }

        /// <summary>
        /// Each inner list holds drains the equality comparer treats as identical. The groups are
        /// ordered by type name, then by the sum of the first member's property values.
        /// </summary>
        public List<List<Drain>> GenerateGroup()
        {
            List<List<Drain>> res = DrainList.GroupBy(dr => dr, new DrainEqualityComparer())
                                       .Select(oG => oG.ToList()).ToList();
            res.Sort(new DrainComparer());
            return res;
        }

        class DrainComparer : IComparer<List<Drain>>
        {
            public int Compare(List<Drain> x, List<Drain> y)
            {
                // Comparing by type name with the alphanumeric comparator puts groups of one drain
                // type next to each other; only the first drain of each group is inspected.
                int linearOrder = new AlphanumComparator().Compare(x[0].GetType().Name, y[0].GetType().Name);
                // With equal type names the smaller property total comes first, e.g. totals 3.5
                // and 4.0 sort in that order.
                if (linearOrder == 0) return x[0].PropValues.Sum(prop => prop.Value).CompareTo(y[0].PropValues.Sum(prop => prop.Value));
                return linearOrder;
            }
        }

        class DrainEqualityComparer : IEqualityComparer<Drain>
        {
            public bool Equals(Drain x, Drain y)
            {
                if (x.GetType() != y.GetType()) return false;
                return IsEqual(x, y);
            }

            public int GetHashCode(Drain obj)
            {
                // Keys are sorted before the values are folded with XOR, so the hash does not
                // depend on enumeration order and equal drains hash alike.
                return obj.GetType().GetHashCode() ^ obj.PropValues.OrderBy(x=>x.Key).Aggregate(0, (x, y) => x.GetHashCode() ^y.Value.GetHashCode());
            }

            private static bool IsEqual<T>(T drain1, T drain2) where T : Drain
            {
                // Only the keys of the first drain are looked up in the second. This suffices
                // because Equals has already required both to be of the same type.
                return drain1.PropValues.All(propValue => drain2.PropValues[propValue.Key] == propValue.Value);
            }
        }

    }
}
