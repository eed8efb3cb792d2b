/*
 * Lets an enumerator be used in foreach or LINQ by lazily advancing it, so items it already passed
 * are not replayed.
 */
using System.Collections.Generic;

namespace DALSARIO.Utilities.Extension
{
    public static class EnumeratorExtensions
    {
        public static IEnumerable<T> ToEnumerable<T>(this IEnumerator<T> enumerator)
        {
            while (enumerator.MoveNext())
                yield return enumerator.Current;
        }
    }
}
