using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Utilities.Extension
{
    public static class DuplicateExtensions
    {
        /// <summary>
        /// The items whose key is shared with an earlier item, in order: for keys A, B, A, A it
        /// gives the second and third A.
        /// </summary>
        public static IEnumerable<T> Duplicates<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            var seen = new HashSet<TKey>();
            foreach (var item in source)
            {
                if (!seen.Add(keySelector(item)))
                    yield return item;
            }
        }

        /// <summary>
        /// True when every item equals the first (an empty or one-item sequence counts as equal).
        /// </summary>
        public static bool AreAllEqual<T>(this IEnumerable<T> source)
        {
            return source.Distinct().Count() <= 1;
        }
    }
}
