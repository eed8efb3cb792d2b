using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Utilities.Extension
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The item as a sequence of one.
        /// </summary>
        public static IEnumerable<T> Yield<T>(this T item)
        {
            yield return item;
        }

        /// <summary>
        /// Each element with the one after it: n elements give n - 1 pairs, fewer than two give none.
        /// </summary>
        public static IEnumerable<Tuple<T, T>> Pairwise<T>(this IEnumerable<T> source)
        {
            return source.Pairwise(Tuple.Create);
        }

        public static IEnumerable<TResult> Pairwise<T, TResult>(this IEnumerable<T> source, Func<T, T, TResult> resultSelector)
        {
            using (IEnumerator<T> e = source.GetEnumerator())
            {
                if (!e.MoveNext())
                    yield break;
                T previous = e.Current;
                while (e.MoveNext())
                {
                    yield return resultSelector(previous, e.Current);
                    previous = e.Current;
                }
            }
        }

        /// <summary>
        /// Whether the sequence holds exactly count elements; it stops reading one element past count.
        /// </summary>
        public static bool CountEquals<T>(this IEnumerable<T> source, int count)
        {
            int n = 0;
            using (IEnumerator<T> e = source.GetEnumerator())
            {
                while (n <= count && e.MoveNext())
                    n++;
            }
            return n == count;
        }

        /// <summary>
        /// Whether the sequence holds more than count elements; it stops reading one element past count.
        /// </summary>
        public static bool CountGreaterThan<T>(this IEnumerable<T> source, int count)
            => source.Skip(count).Any();

        /// <summary>
        /// Every index at which the item stands, in order (empty when it is absent).
        /// </summary>
        public static IEnumerable<int> IndexOf<T>(this IEnumerable<T> source, T item)
        {
            var comparer = EqualityComparer<T>.Default;
            return source.Select((x, i) => comparer.Equals(x, item) ? i : -1).Where(i => i >= 0);
        }

        /// <summary>
        /// from, from + step, ... up to and including to; a step that is not positive gives from only.
        /// </summary>
        public static IEnumerable<double> Iterate(double from, double to, double step)
        {
            for (int i = 0; from + i * step <= to; i++)
            {
                yield return from + i * step;
                if (step <= 0) yield break;
            }
        }

        /// <summary>
        /// Whether no two elements are equal under the comparer (an empty sequence is unique).
        /// </summary>
        public static bool IsAllUnique<T>(this IEnumerable<T> source, IEqualityComparer<T> comparer)
            => source.Distinct(comparer).Count() == source.Count();
    }
}
