using System;
using System.Collections.Generic;

namespace DALSARIO.Utilities.Extension
{
    /// <summary>
    /// The element (or its index) whose key is largest or smallest, by the key type's default
    /// comparer; on a tie the first such element wins.
    /// </summary>
    public static class ExtremaExtensions
    {
        /// <summary>
        /// Throws InvalidOperationException on an empty sequence.
        /// </summary>
        public static TSource MaxBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            return source.ExtremumBy(keySelector, 1, out _);
        }

        /// <summary>
        /// Throws InvalidOperationException on an empty sequence.
        /// </summary>
        public static TSource MinBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            return source.ExtremumBy(keySelector, -1, out _);
        }

        /// <summary>
        /// As MinBy, and gives the smallest key too.
        /// </summary>
        public static TSource MinBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, out TKey minKey)
        {
            return source.ExtremumBy(keySelector, -1, out minKey);
        }

        /// <summary>
        /// The index of the first element with the largest key, or -1 for an empty sequence.
        /// </summary>
        public static int IndexOfMaxBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var comparer = Comparer<TKey>.Default;
            int best = -1, index = 0;
            TKey bestKey = default(TKey);
            foreach (var item in source)
            {
                var key = keySelector(item);
                if (best < 0 || comparer.Compare(key, bestKey) > 0)
                {
                    best = index;
                    bestKey = key;
                }
                index++;
            }
            return best;
        }

        private static TSource ExtremumBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, int sign, out TKey extremeKey)
        {
            var comparer = Comparer<TKey>.Default;
            using (var e = source.GetEnumerator())
            {
                if (!e.MoveNext())
                    throw new InvalidOperationException("Sequence contains no elements");
                TSource best = e.Current;
                TKey bestKey = keySelector(best);
                while (e.MoveNext())
                {
                    var key = keySelector(e.Current);
                    if (sign * comparer.Compare(key, bestKey) > 0)
                    {
                        best = e.Current;
                        bestKey = key;
                    }
                }
                extremeKey = bestKey;
                return best;
            }
        }
    }
}
