using System.Collections;
using System.Collections.Generic;

namespace DALSARIO.Utilities.SortAlgorithms
{
    /// <summary>
    /// Comparer for alphanumeric strings of mixed alpha and numeric
    /// </summary>
    public class AlphanumericComparator: IComparer, IComparer<object>
    {
        /// <summary>
        /// Adapts natural ordering to untyped objects: nulls sort first, and any other values are
        /// compared as their ToString text.
        /// </summary>
        public int Compare(object x, object y)
        {
            if (x == null && y == null)
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;
            AlphanumComparator natCompare = new AlphanumComparator();
            return natCompare.Compare(x.ToString(), y.ToString());
        }
    }
}
