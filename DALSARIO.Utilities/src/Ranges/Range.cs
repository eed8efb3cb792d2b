/*
 * Models intervals over any IComparable value, each end open or closed, and keeps sets of them
 * that merge on add and split on remove. Range<T,R> takes its own concrete subtype as R, so
 * Intersect, MergeWith, Except and Clone return that subtype through the abstract CreateNew.
 * IntRange uses CreateNew to turn open ends into closed integer ends and treats neighbouring
 * integers as touching. Ranges<T,R> keeps a List<R> in Data that Add fills by merging or
 * inserting, and builds union, intersection and difference from Add and Remove on fresh sets.
 * DoubleRange and IntRange add length, containment and offset helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Utilities.Ranges
{
    public class DoubleRange : Range<double, DoubleRange>
    {
        /// <summary>
        /// Either orientation is accepted: the second test of each pair covers a range whose From
        /// is above To. IncludesStart and IncludesEnd are not read; includeBorder alone decides
        /// whether endpoints count. For example, on 2..5 the call Contains(5) is false and
        /// Contains(5, true) is true.
        /// </summary>
        public bool Contains(double num, bool includeBorder = false)
        {
            if (!includeBorder)
            {
                if (num > From && num < To)
                {
                    return true;
                }
                if (num > To && num < From)
                {
                    return true;
                }
                return false;
            }
            if (num >= From && num <= To)
            {
                return true;
            }
            if (num >= To && num <= From)
            {
                return true;
            }
            return false;
        }
        public DoubleRange(double from, double to, bool includesStart = true, bool includesEnd = true) : base(from, to, includesStart, includesEnd) { }

        protected override DoubleRange CreateNew(double from, double to, bool includesStart, bool includesEnd)
            => new DoubleRange(from, to, includesStart, includesEnd);

        /// <summary>
        /// Absolute difference, so a reversed range still has a positive length, and open or closed
        /// ends make no difference.
        /// </summary>
        public double Length => Math.Abs(From - To);
    }

    public class DoubleRanges : Ranges<double, DoubleRange>
    {
        public DoubleRanges() { }

        public DoubleRanges(IEnumerable<DoubleRange> ranges) : base(ranges) { }

        public DoubleRanges(params DoubleRange[] range) : base(range) { }

        /// <summary>
        /// The constructor re-adds each range through Add, so the copy gets its own list and later
        /// edits to it leave this set alone.
        /// </summary>
        protected override Ranges<double, DoubleRange> Clone() => new DoubleRanges(Data);

        protected override Ranges<double, DoubleRange> CreateNew() => new DoubleRanges();

        /// <summary>
        /// Plain sum of member lengths, with no check for overlap.
        /// </summary>
        public double Length => Data.Sum(r => r.Length);
    }

    // https://stackoverflow.com/questions/28434/is-there-an-abstract-generic-range-class
    public static class IComparableExtensions
    {
        /// <summary>
        /// These wrappers call CompareTo on the left operand, so that operand must not be null.
        /// </summary>
        public static bool EqualWith<T>(this T one, T other) where T : IComparable
            => one.CompareTo(other) == 0;

        public static bool GreaterThan<T>(this T one, T other) where T : IComparable
            => one.CompareTo(other) > 0;

        public static bool SmallerThan<T>(this T one, T other) where T : IComparable
            => one.CompareTo(other) < 0;
    }

    public class IntRange : Range<int, IntRange>
    {
        /// <summary>
        /// Every IntRange is closed at both ends.
        /// </summary>
        public IntRange(int from, int to) : base(from, to, true, true) { }

        public IntRange Offset(int dist) => new IntRange(From + dist, To + dist);

        /// <summary>
        /// Open ends are stepped inward to closed ones, so Intersect and Except results stay
        /// closed. For example, [1,10] except [4,6] asks for (1, 4, start included, end excluded)
        /// and (6, 10, start excluded, end included), which become [1,3] and [7,10].
        /// </summary>
        protected override IntRange CreateNew(
            int from,
            int to,
            bool includesStart,
            bool includesEnd)
            => new IntRange(
                from + (!includesStart ? 1 : 0),
                to - (!includesEnd ? 1 : 0));

        /// <summary>
        /// Integer ranges with no integer between them also merge: [1,3] and [4,6] pass the first
        /// test, and MergeWith then yields [1,6].
        /// </summary>
        public override bool CanMerge(IntRange other)
        {
            if (To == other.From - 1 || other.To == From - 1)
            {
                return true;
            }

            return base.CanMerge(other);
        }
    }

    public class IntRanges : Ranges<int, IntRange>
    {
        public IntRanges() { }

        public IntRanges(IEnumerable<IntRange> ranges) : base(ranges)
        { }

        public IntRanges(params IntRange[] range) : base(range)
        { }

        /// <summary>
        /// The new list is built before Data is cleared, so the lambda never reads a list that is
        /// being changed. Data stays the same list instance with the same order.
        /// </summary>
        public void Offset(int dist)
        {
            var newData = Data.Select(r => r.Offset(dist)).ToList();
            Data.Clear();
            Data.AddRange(newData);
        }

        protected override Ranges<int, IntRange> Clone() => new IntRanges(Data);

        protected override Ranges<int, IntRange> CreateNew() => new IntRanges();
    }


    /// <summary>
    /// From is never swapped with To. A range whose From is above To counts as empty, and most
    /// operations assume From is not above To. R must be the deriving class itself so that
    /// CreateNew and the operations can return it.
    /// </summary>
    public abstract class Range<T, R> where T : IComparable where R : Range<T, R>
    {
        public T From { get; }
        public T To { get; }
        public bool IncludesStart { get; }
        public bool IncludesEnd { get; }

        /// <summary>
        /// From below To is never empty. From equal to To is a one-point range, non-empty only when
        /// both ends are included: [3,3] is non-empty, [3,3[ is empty. From above To is always
        /// empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (From.SmallerThan(To))
                {
                    return false;
                }
                return !From.EqualWith(To) || (!IncludesStart || !IncludesEnd);
            }
        }

        /// <summary>
        /// This is the single factory for every derived result, which lets a subclass normalise
        /// what the operations produce.
        /// </summary>
        protected abstract R CreateNew(T from, T to, bool includesStart, bool includesEnd);

        protected Range(T from, T to, bool includesStart, bool includesEnd)
        {
            From = from;
            To = to;
            IncludesStart = includesStart;
            IncludesEnd = includesEnd;
        }

        protected Range(R source) : this(
                        source.From,
                        source.To,
                        source.IncludesStart,
                        source.IncludesEnd)
        {
        }

        /// <summary>
        /// The copy goes through CreateNew, so any normalisation the subclass applies also applies
        /// here.
        /// </summary>
        public R Clone() => CreateNew(From, To, IncludesStart, IncludesEnd);

        /// <summary>
        /// Takes the later start and the earlier end, and a tied endpoint stays included only if
        /// both ranges include it. Overlap is not checked: [1,2] with [5,6] gives From 5 and To 2,
        /// which IsEmpty reports as empty.
        /// </summary>
        public R Intersect(R other)
        {
            var from = From;
            var includesStart = IncludesStart;

            if (other.From.GreaterThan(from))
            {
                from = other.From;
                includesStart = other.IncludesStart;
            }
            else if (other.From.EqualWith(from))
            {
                includesStart = includesStart && other.IncludesStart;
            }

            var to = To;
            var includesEnd = IncludesEnd;

            if (other.To.SmallerThan(to))
            {
                to = other.To;
                includesEnd = other.IncludesEnd;
            }
            else if (other.To.EqualWith(to))
            {
                includesEnd = includesEnd && other.IncludesEnd;
            }

            return CreateNew(from, to, includesStart, includesEnd);
        }

        /// <summary>
        /// True when the ranges overlap, or touch at a shared endpoint that at least one of them
        /// includes. [1,3[ and [3,5] can merge; [1,3[ and ]3,5] cannot, because 3 would be missing
        /// from the result.
        /// </summary>
        public virtual bool CanMerge(R other)
        {
            if (To.SmallerThan(other.From)
                || other.To.SmallerThan(From))
            {
                return false;
            }

            if (To.EqualWith(other.From))
            {
                return IncludesEnd || other.IncludesStart;
            }

            // This is the mirrored touch case, where this range starts exactly where the other one
            // ends.
            return !From.EqualWith(other.To) || (IncludesStart || other.IncludesEnd);
        }

        /// <summary>
        /// Builds the hull from the earlier start and the later end. A tied endpoint is included if
        /// either range includes it. An empty operand yields the other one, returned as the same
        /// instance when this range is the empty one.
        /// </summary>
        public R MergeWith(R other)
        {
            if (!CanMerge(other))
            {
                throw new ArgumentException();
            }

            if (IsEmpty)
            {
                return other;
            }

            if (other.IsEmpty)
            {
                return Clone();
            }

            var from = From;
            var includesStart = IncludesStart;

            if (other.From.SmallerThan(from))
            {
                from = other.From;
                includesStart = other.IncludesStart;
            }
            else if (other.From.EqualWith(from))
            {
                includesStart = includesStart || other.IncludesStart;
            }

            var to = To;
            var includesEnd = IncludesEnd;

            if (other.To.GreaterThan(to))
            {
                to = other.To;
                includesEnd = other.IncludesEnd;
            }
            else if (other.To.EqualWith(to))
            {
                includesEnd = includesEnd || other.IncludesEnd;
            }

            return CreateNew(from, to, includesStart, includesEnd);
        }

        /// <summary>
        /// Unlike CanMerge, ranges that only touch overlap only when both include the shared point.
        /// [1,3] and [3,5] overlap; [1,3[ and [3,5] do not.
        /// </summary>
        public bool Overlaps(R other)
        {
            if (other.To.SmallerThan(From)
                || other.To.EqualWith(From) && (!IncludesStart || !other.IncludesEnd))
            {
                return false;
            }

            if (To.SmallerThan(other.From)
                || To.EqualWith(other.From) && (!other.IncludesStart || !IncludesEnd))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Yields zero, one or two pieces: the part before the other range starts and the part
        /// after it ends. Each cut end is the reverse of the other range's end flag. For example,
        /// [1,10] except [4,6] gives [1,4[ and ]6,10].
        /// </summary>
        public IEnumerable<R> Except(R other)
        {
            if (IsEmpty)
            {
                yield break;
            }

            if (other.IsEmpty || !Overlaps(other))
            {
                yield return Clone();

                yield break;
            }

            // The && binds tighter than ||. A left piece also exists when both start together and
            // only this range includes the start: [3,5] except ]3,4] keeps the point [3,3].
            if (From.SmallerThan(other.From)
                || From.EqualWith(other.From)
                && IncludesStart && !other.IncludesStart)
            {
                yield return CreateNew(
                    From,
                    other.From,
                    IncludesStart,
                    !other.IncludesStart);
            }

            if (To.GreaterThan(other.To)
                || To.EqualWith(other.To)
                && IncludesEnd && !other.IncludesEnd)
            {
                yield return CreateNew(
                    other.To,
                    To,
                    !other.IncludesEnd,
                    IncludesEnd);
            }
        }

        /// <summary>
        /// An excluded end is shown with an outward bracket, so "[1 - 5[" includes 1 and excludes
        /// 5.
        /// </summary>
        public override string ToString()
        {
            var start = IncludesStart ? "[" : "]";
            var end = IncludesEnd ? "]" : "[";

            return string.Format("{0}{1} - {2}{3}", start, From, To, end);
        }

        /// <summary>
        /// Bounds are compared with CompareTo and the flags must match exactly. Any
        /// Range&lt;T,R&gt; is accepted, whatever its concrete type.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Range<T, R> other))
            {
                return false;
            }

            return other.From.EqualWith(From)
                && other.To.EqualWith(To)
                && other.IncludesEnd == IncludesEnd
                && other.IncludesStart == IncludesStart;
        }

        public override int GetHashCode()
            => From.GetHashCode()
                ^ To.GetHashCode()
                ^ IncludesEnd.GetHashCode()
                ^ IncludesStart.GetHashCode();
    }

    /// <summary>
    /// Data is a public mutable list. Only Add keeps its ordering and merging rules; writing to
    /// Data directly bypasses them.
    /// </summary>
    public abstract class Ranges<T, R> : IReadOnlyRanges<T, R>, IEnumerable<R> where T : IComparable where R : Range<T, R>
    {
        public List<R> Data { get; } = new List<R>();
        public Ranges() { }

        /// <summary>
        /// Each input goes through Add, so overlapping inputs come out merged: [1,3] and [2,5] are
        /// stored as [1,5].
        /// </summary>
        public Ranges(IEnumerable<R> ranges)
        {
            foreach (var range in ranges)
            {
                Add(range);
            }
        }

        public Ranges(params R[] range) : this(range.AsEnumerable())
        { }

        protected abstract Ranges<T, R> CreateNew();

        protected abstract Ranges<T, R> Clone();

        /// <summary>
        /// With no mergeable neighbour, the range goes in before the first stored range that starts
        /// after its end, or is appended. Otherwise it is folded with each mergeable range. For
        /// example, with [1,2],[4,5],[8,9], adding [2,4] merges the first two at index 0, leaving
        /// [1,5],[8,9].
        /// </summary>
        public void Add(R range)
        {
            List<R> merge = new List<R>();
            foreach (var item in Data)
            {
                if (item.CanMerge(range))
                {
                    merge.Add(item);
                }
            }

            if (!merge.Any())
            {
                for (var i = 0; i < Data.Count; i++)
                {
                    if (Data[i].From.GreaterThan(range.To))
                    {
                        Data.Insert(i, range);

                        return;
                    }
                }

                Data.Add(range);

                return;
            }

            var index = Data.IndexOf(merge.First());
            foreach (var item in merge)
            {
                range = range.MergeWith(item);
                // Removing at one index once per merged item assumes the mergeable ranges sit next
                // to each other from that index on. That holds while Data is sorted and disjoint.
                Data.RemoveAt(index);
            }

            // After the removals the index can equal Count, and then the merged range is appended
            // instead.
            if (index < Data.Count)
            {
                Data.Insert(index, range);
            }
            else
            {
                Data.Add(range);
            }
        }

        /// <summary>
        /// Every stored range is replaced by what Except leaves of it, so a range can split in two
        /// or vanish. Relative order is kept.
        /// </summary>
        public void Remove(R range)
        {
            var newData = new List<R>();
            foreach (var exRange in Data)
            {
                newData.AddRange(exRange.Except(range));
            }

            Data.Clear();
            Data.AddRange(newData);
        }

        public void Remove(IEnumerable<R> rangesToRemove)
        {
            foreach (var range in rangesToRemove)
            {
                Remove(range);
            }
        }

        /// <summary>
        /// Checks every pair, so the cost is the product of the two counts.
        /// </summary>
        public bool Overlaps(IEnumerable<R> otherRanges)
        {
            foreach (var myRange in this)
            {
                foreach (var otherRange in otherRanges)
                {
                    if (myRange.Overlaps(otherRange))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        IEnumerable<IReadOnlyRanges<T, R>> IReadOnlyRanges<T, R>.GroupedRanges() => GroupedRanges();

        /// <summary>
        /// Splits Data into runs where each range starts exactly at the previous one's end,
        /// compared with Equals. Groups are filled through Add, so touching ranges that CanMerge
        /// accepts become one range inside a group. An empty set yields one empty group.
        /// </summary>
        public IEnumerable<Ranges<T, R>> GroupedRanges()
        {
            var group = CreateNew();

            foreach (var range in Data)
            {
                if (group.Any())
                {
                    if (!range.From.Equals(group.Last().To))
                    {
                        yield return group;

                        group = CreateNew();
                    }
                }

                group.Add(range);
            }

            yield return group;
        }

        /// <summary>
        /// Only overlapping pairs are intersected. The pieces are added through Add, so they come
        /// out merged and ordered.
        /// </summary>
        public Ranges<T, R> Intersects(IReadOnlyRanges<T, R> others)
        {
            var output = CreateNew();
            foreach (var range in Data)
            {
                foreach (var other in others.Data)
                {
                    if (range.Overlaps(other))
                    {
                        output.Add(range.Intersect(other));
                    }
                }
            }

            return output;
        }

        IReadOnlyRanges<T, R> IReadOnlyRanges<T, R>.Intersects(IReadOnlyRanges<T, R> others)
            => Intersects(others);

        IReadOnlyRanges<T, R> IReadOnlyRanges<T, R>.Clone() => Clone();

        /// <summary>
        /// Works on a clone, so neither this set nor the other one is changed.
        /// </summary>
        public IReadOnlyRanges<T, R> Union(IReadOnlyRanges<T, R> other)
        {
            var output = Clone();
            foreach (var range in other.Data)
            {
                output.Add(range);
            }

            return output;
        }

        public Ranges<T, R> Except(Ranges<T, R> other)
        {
            var output = Clone();
            foreach (var range in other.Data)
            {
                output.Remove(range);
            }

            return output;
        }

        /// <summary>
        /// The cast throws InvalidCastException when the other set is not a Ranges&lt;T,R&gt;.
        /// </summary>
        public IReadOnlyRanges<T, R> ExceptRange(IReadOnlyRanges<T, R> others)
        {
            return Except((Ranges<T, R>)others);
        }

        /// <summary>
        /// Order matters: the lists must match element by element.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as Ranges<T, R>;
            if (other == null)
            {
                return false;
            }

            if (other.Data.Count != Data.Count)
            {
                return false;
            }

            for (var i = 0; i < Data.Count; i++)
            {
                if (!Data[i].Equals(other.Data[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// XOR does not depend on order, so sets that Equals accepts always get the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = 0;
            foreach (var region in Data)
            {
                hash = hash ^ region.GetHashCode();
            }

            return hash;
        }

        public override string ToString()
        {
            return string.Join(" ", Data);
        }

        public IEnumerator<R> GetEnumerator()
        {
            return Data.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Start and End throw InvalidOperationException on an empty set. They read the first and
        /// last stored ranges, which are the outer bounds only while Data is sorted.
        /// </summary>
        public T Start => Data.First().From;
        public T End => Data.Last().To;
    }

}
