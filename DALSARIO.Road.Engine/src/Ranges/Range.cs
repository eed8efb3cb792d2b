/*
 * Models an interval with separate inclusion flags for each end and gives it set operations:
 * intersection, merging, overlap tests and subtraction. Every result is built through the
 * subclass's CreateNew, so operations return the concrete range type. Ranges uses CanMerge and
 * MergeWith to keep its sets merged, and uses Except to remove pieces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine;

namespace DALSARIO.Road.Engine.Ranges
{
    public abstract class Range<T, R>
        where T : IComparable
        where R : Range<T, R>
    {
        /// <summary>
        /// Subclasses may adjust the values here; IntRange, for instance, turns open ends into
        /// included ones.
        /// </summary>
        protected abstract R CreateNew(T from, T to, bool includesStart, bool includesEnd);

        public T From { get; }
        public T To { get; }

        public bool IncludesStart { get; }
        public bool IncludesEnd { get; }

        public bool IsEmpty
        {
            get
            {
                // if from is smaller to 'to' this cannot be empty
                if (From.SmallerThan(To))
                    return false;

                // if from is equal to 'to' then it is always empty unless they contains each other, which is not
                // possible, so return (!includestart || !includeend), which indicate whether there does not exist
                // any number which represent from or to
                if (From.EqualWith(To))
                    return !IncludesStart || !IncludesEnd;

                // if from is greater than to then it is empty
                return true;
            }
        }

        public Range(T from, T to, bool includesStart, bool includesEnd)
        {
            this.From = from;
            this.To = to;
            this.IncludesStart = includesStart;
            this.IncludesEnd = includesEnd;
        }

        public Range(R source)
            : this(source.From, source.To, source.IncludesStart, source.IncludesEnd)
        {
        }

        public R Clone()
        {
            return CreateNew(From, To, IncludesStart, IncludesEnd);
        }

        /// <summary>
        /// Takes the later start and the earlier end, and an endpoint shared by both ranges is
        /// included only if both include it. For example, [0, 10] intersected with ]5, 20] gives
        /// ]5, 10]. Disjoint inputs give a range that IsEmpty reports as empty.
        /// </summary>
        public R Intersect(R other)
        {
            var xFrom = From;
            var xIncludesStart = IncludesStart;
            if (other.From.GreaterThan(xFrom))
            {
                xFrom = other.From;
                xIncludesStart = other.IncludesStart;
            }
            else if (other.From.EqualWith(xFrom))
            {
                xIncludesStart &= other.IncludesStart;
            }

            var xTo = To;
            var xIncludesEnd = IncludesEnd;
            if (other.To.SmallerThan(xTo))
            {
                xTo = other.To;
                xIncludesEnd = other.IncludesEnd;
            }
            else if (other.To.EqualWith(xTo))
            {
                xIncludesEnd &= other.IncludesEnd;
            }

            return CreateNew(xFrom, xTo, xIncludesStart, xIncludesEnd);
        }

        /// <summary>
        /// Ranges separated by a gap cannot merge. Ranges that touch at one value can merge if
        /// either side includes that value, so [0, 5[ and [5, 9] merge but [0, 5[ and ]5, 9] do
        /// not.
        /// </summary>
        public virtual bool CanMerge(R other)
        {
            if (To.SmallerThan(other.From) || other.To.SmallerThan(From))
                return false;

            if (To.EqualWith(other.From))
                return IncludesEnd || other.IncludesStart;

            if (From.EqualWith(other.To))
                return IncludesStart || other.IncludesEnd;

            return true;
        }

        /// <summary>
        /// Throws ArgumentException when CanMerge is false. If this range is empty, other itself is
        /// returned rather than a copy. Otherwise the result takes the earlier start and the later
        /// end, and an endpoint shared by both ranges is included if either includes it.
        /// </summary>
        public R MergeWith(R other)
        {
            if (!CanMerge(other))
                throw new ArgumentException();

            if (IsEmpty)
                return other;

            if (other.IsEmpty)
                return Clone();

            var xFrom = From;
            var xIncludesStart = IncludesStart;
            if (other.From.SmallerThan(xFrom))
            {
                xFrom = other.From;
                xIncludesStart = other.IncludesStart;
            }
            else if (other.From.EqualWith(xFrom))
            {
                xIncludesStart |= other.IncludesStart;
            }

            var xTo = To;
            var xIncludesEnd = IncludesEnd;
            if (other.To.GreaterThan(xTo))
            {
                xTo = other.To;
                xIncludesEnd = other.IncludesEnd;
            }
            else if (other.To.EqualWith(xTo))
            {
                xIncludesEnd |= other.IncludesEnd;
            }

            return CreateNew(xFrom, xTo, xIncludesStart, xIncludesEnd);
        }

        /// <summary>
        /// Ranges that share one endpoint overlap only when both include it. For example, [0, 5]
        /// and [5, 9] overlap, but [0, 5[ and [5, 9] do not.
        /// </summary>
        public bool Overlaps(R other)
        {
            if (other.To.SmallerThan(From) || other.To.EqualWith(From) && (!IncludesStart || !other.IncludesEnd))
                return false;

            if (To.SmallerThan(other.From) || To.EqualWith(other.From) && (!other.IncludesStart || !IncludesEnd))
                return false;

            return true;
        }

        /// <summary>
        /// Yields zero, one or two pieces in order. For example, [0, 10] minus [3, 5] yields [0, 3[
        /// and ]5, 10]. Each cut end is included exactly when the removed range excludes that
        /// value.
        /// </summary>
        public IEnumerable<R> Except(R other)
        {
            if (IsEmpty)
                yield break;

            if (other.IsEmpty || !Overlaps(other))
            {
                yield return Clone();
                yield break;
            }

            if (From.SmallerThan(other.From) || (From.EqualWith(other.From) && IncludesStart && !other.IncludesStart))
            {
                yield return CreateNew(
                    From, other.From, IncludesStart, !other.IncludesStart);
            }

            // A range ending at other.To still keeps that single point when it includes the point
            // and other does not.
            if (To.GreaterThan(other.To) || To.EqualWith(other.To) && IncludesEnd && !other.IncludesEnd)
            {
                yield return CreateNew(
                    other.To, To, !other.IncludesEnd, IncludesEnd);
            }
        }

        /// <summary>
        /// A bracket facing outward marks an excluded end. For example, "[0 - 10[" includes 0 but
        /// not 10.
        /// </summary>
        public override string ToString()
        {
            var xBegin = IncludesStart ? "[" : "]";
            var xEnd = IncludesEnd ? "]" : "[";
            return $"{xBegin}{From} - {To}{xEnd}";
        }

        /// <summary>
        /// Compares endpoints with CompareTo rather than reference equality, and also compares both
        /// inclusion flags.
        /// </summary>
        public override bool Equals(object obj)
        {
            var that = obj as Range<T, R>;
            if (that == null)
                return false;

            return that.From.EqualWith(From)
                && that.To.EqualWith(To)
                && that.IncludesEnd == IncludesEnd
                && that.IncludesStart == IncludesStart;
        }

        public override int GetHashCode()
        {
            return From.GetHashCode() ^ To.GetHashCode() ^
                   IncludesEnd.GetHashCode() ^ IncludesStart.GetHashCode();
        }
    }
}
