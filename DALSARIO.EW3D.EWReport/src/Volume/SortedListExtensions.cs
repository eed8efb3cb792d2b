using System;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWReport.Volume
{
    public static class SortedListExtensions
    {
        /// <summary>
        /// Cuts the list into runs of neighbouring entries: a new run starts wherever
        /// together(previous, next) is false.
        /// </summary>
        public static IEnumerable<SortedList<TKey, TValue>> SplitColl<TKey, TValue>(this SortedList<TKey, TValue> list,
            Func<KeyValuePair<TKey, TValue>, KeyValuePair<TKey, TValue>, bool> together)
        {
            // Created lazily, so an empty list yields no runs.
            SortedList<TKey, TValue> run = null;
            KeyValuePair<TKey, TValue> previous = default;
            foreach (var entry in list)
            {
                // together only ever sees two entries that are consecutive in key order.
                if (run != null && !together(previous, entry))
                {
                    yield return run;
                    run = null;
                }
                // Each run uses the source comparer, so it keeps the same key order.
                run ??= new SortedList<TKey, TValue>(list.Comparer);
                run.Add(entry.Key, entry.Value);
                previous = entry;
            }
            if (run != null)
                yield return run;
        }
    }
}
