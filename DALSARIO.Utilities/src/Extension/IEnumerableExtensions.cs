using System;
using System.Collections.Generic;

namespace DALSARIO.Utilities.Extension
{
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// The zero-based positions of the items that match, in order (none when nothing matches).
        /// </summary>
        public static IEnumerable<int> FindIndex<T>(IEnumerable<T> source, Func<T, bool> predicate)
        {
            int index = 0;
            foreach (var item in source)
            {
                if (predicate(item)) yield return index;
                index++;
            }
        }
    }
}
