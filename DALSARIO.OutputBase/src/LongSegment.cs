/*
 * Treats an ordered run of branches as one enumerable unit. The constructor copies the input into
 * a list, and Select and SelectMany forward to LINQ over that list, so LINQ query syntax works on
 * the type directly.
 */
using DALSARIO.NodeBranchCompute.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.OutputBase
{
    public class LongSegment<T> : IEnumerable<T>, IEnumerable
        where T : IBranch
    {
        public List<T> Segments { get; }
        public LongSegment(IEnumerable<T> segments)
        {
            // ToList copies the sequence, so later changes to the source collection don't reach
            // Segments.
            Segments = segments.ToList();
        }

        public int Count
        {
            get { return Segments.Count; }
        }

        public IEnumerable<TResult> Select<TResult>(Func<T, TResult> selector)
        {
            return Segments.Select(selector);
        }

        public IEnumerable<TResult> SelectMany<TResult>(Func<T, IEnumerable<TResult>> selector)
        {
            return Segments.SelectMany(selector);
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return Segments.GetEnumerator();
        }

        public IEnumerator GetEnumerator()
        {
            return Segments.GetEnumerator();
        }

        public override bool Equals(object obj)
        {
            // List<T> does not override Equals, so this compares the inner lists by reference. Two
            // instances built from the same branches are therefore not equal, because each
            // constructor call makes its own list.
            return obj is LongSegment<T> other && Segments.Equals(other.Segments);
        }

        public override int GetHashCode()
        {
            return Segments.GetHashCode();
        }
    }
}
