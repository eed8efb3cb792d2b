/*
 * Holds a set of ranges as a list that Add keeps sorted by start, with no two members that
 * CanMerge. Add merges a new range into every member it touches. Remove subtracts a range from
 * each member with Range.Except. Union and Except work on a Clone, so the instance they are called
 * on is left unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.RenviTra.Engine;

namespace DALSARIO.Road.Engine.Ranges
{
    public abstract class Ranges<T, R> : IEnumerable<R>
        where T : IComparable
        where R : Range<T, R>
    {
        public abstract Ranges<T, R> Clone();
        /// <summary>
        /// The sorted, merged list. Subclasses read it and replace it directly, as IntRanges.Offset
        /// does.
        /// </summary>
        protected readonly List<R> _ranges = new List<R>();

        public Ranges()
        {

        }

        public Ranges(IEnumerable<R> ranges)
        {
            foreach (var xRange in ranges)
                Add(xRange);
        }

        public Ranges(params R[] range)
            : this(range.AsEnumerable())
        {

        }

        /// <summary>
        /// If nothing is mergeable, the range is inserted before the first member that starts after
        /// its end. Otherwise all mergeable members are folded into it and replaced by the result.
        /// For example, [0, 2], [5, 7], [10, 12] plus [6, 11] becomes [0, 2], [5, 12].
        /// </summary>
        public void Add(R range)
        {
            List<R> xOverlaps = new List<R>();
            foreach (var xRange in _ranges)
            {
                if (xRange.CanMerge(range))
                    xOverlaps.Add(xRange);
            }

            if (!xOverlaps.Any())
            {
                for (int i = 0; i < _ranges.Count; i++)
                {
                    if (_ranges[i].From.GreaterThan(range.To))
                    {
                        _ranges.Insert(i, range);
                        return;
                    }
                }

                _ranges.Add(range);
            }
            else
            {
                // Because the list is sorted and unmerged, the mergeable members form one run that
                // starts here. Each RemoveAt at this index therefore takes the next member of that
                // run.
                int xInsert = _ranges.IndexOf(xOverlaps.First());

                foreach (var xRange in xOverlaps)
                {
                    range = range.MergeWith(xRange);
                    _ranges.RemoveAt(xInsert);
                }

                if (xInsert < _ranges.Count)
                    _ranges.Insert(xInsert, range);
                else
                    _ranges.Add(range);
            }
        }

        /// <summary>
        /// Each member is replaced by its Except pieces in place, so the list stays sorted.
        /// </summary>
        public void Remove(R range)
        {
            var xNewRanges = new List<R>();
            foreach (var xRange in _ranges)
            {
                xNewRanges.AddRange(xRange.Except(range));
            }

            _ranges.Clear();
            _ranges.AddRange(xNewRanges);
        }

        public Ranges<T, R> Union(Ranges<T, R> other)
        {
            var xResult = Clone();
            foreach (var xRange in other._ranges)
                xResult.Add(xRange);

            return xResult;
        }

        public Ranges<T, R> Except(Ranges<T, R> other)
        {
            var xResult = Clone();
            foreach (var xRange in other._ranges)
                xResult.Remove(xRange);

            return xResult;
        }

        /// <summary>
        /// Start and End use First and Last, which throw InvalidOperationException when the set is
        /// empty.
        /// </summary>
        public T Start => _ranges.First().From;
        public T End => _ranges.Last().To;

        /// <summary>
        /// Order matters: the two sets are equal only when their members match one by one in list
        /// order.
        /// </summary>
        public override bool Equals(object obj)
        {
            var that = obj as Ranges<T, R>;
            if (that == null)
                return false;

            if (that._ranges.Count != _ranges.Count)
                return false;

            for (int i = 0; i < _ranges.Count; i++)
                if (!_ranges[i].Equals(that._ranges[i]))
                    return false;

            return true;
        }

        public override int GetHashCode()
        {
            var xResult = 0;
            foreach (var xRange in _ranges)
                xResult ^= xRange.GetHashCode();

            return xResult;
        }

        public override string ToString()
        {
            return string.Join(" ", _ranges);
        }

        public IEnumerator<R> GetEnumerator()
        {
            return _ranges.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
