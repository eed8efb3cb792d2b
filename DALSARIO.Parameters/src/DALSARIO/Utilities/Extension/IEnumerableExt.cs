using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace DALSARIO.Utilities.Extension
{
    /// <summary>
    /// IEnumerable Extensions
    /// </summary>
    public static class IEnumerableExt
    {
        /// <summary>
        /// Distinct By keySelecttor
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <typeparam name="TKey"></typeparam>
        /// <param name="source"></param>
        /// <param name="keySelector"></param>
        /// <returns></returns>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            // Keeps the first element for each key and drops later duplicates, preserving source
            // order.
            HashSet<TKey> knownKeys = new HashSet<TKey>();
            foreach (TSource element in source)
            {
                // HashSet.Add returns false for a key already seen, so it both tests and records
                // the key.
                if (knownKeys.Add(keySelector(element)))
                {
                    // Lazy: keys are collected only as the result is enumerated, and each
                    // enumeration starts with a fresh set.
                    yield return element;
                }
            }
        }
        /// <summary>
        /// Zip
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        /// <param name="source"></param>
        /// <param name="enumerable"></param>
        /// <returns></returns>
        public static IEnumerable<Tuple<T1, T2>> Zip<T1, T2>(this IEnumerable<T1> source, IEnumerable<T2> enumerable)
        {
            // Pairs items until the shorter sequence ends; extra items in the longer one are
            // dropped.
            return source.Zip(enumerable, (i1, i2) => new Tuple<T1, T2>(i1, i2));
        }
    }
}
