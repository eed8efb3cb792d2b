/*
 * Puts two strings in natural order and hands any other pair to the default object comparer, which
 * needs IComparable values.
 */
using System.Collections.Generic;

namespace DALSARIO.Utilities.SortAlgorithms
{
    public class NaiveComparer : IComparer<object>
    {
        public int Compare(object x, object y)
        {
            if (x is string s1 && y is string s2)
            {
                AlphanumComparator natCompare = new AlphanumComparator();
                return natCompare.Compare(s1, s2);
            }

            return Comparer<object>.Default.Compare(x, y);
        }
    }
}
