/*
 * Provides integer ranges whose endpoints are always stored as included. An open end is turned
 * into the adjacent included integer, and ranges that touch as consecutive integers count as
 * mergeable. IntRanges adds in-place shifting of every range in the set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.RenviTra.Engine;

namespace DALSARIO.Road.Engine.Ranges
{
    public class IntRange : Range<int, IntRange>
    {
        public IntRange(int from, int to)
            : base(from, to, true, true)
        {

        }

        public IntRange Offset(int dist)
        {
            return new IntRange(From + dist, To + dist);
        }


        protected override IntRange CreateNew(int from, int to, bool includesStart, bool includesEnd)
        {
            // Steps an open end inward by one. For example, (3, 7, false, true) becomes [4, 7].
            return new IntRange(from + (includesStart ? 0 : 1), to - (includesEnd ? 0 : 1));
        }


        public override bool CanMerge(IntRange other)
        {
            // Consecutive integers join. For example, [1, 3] and [4, 6] can merge because 3 == 4 -
            // 1.
            if (To == other.From - 1 || other.To == From - 1)
                return true;

            return base.CanMerge(other);
        }
    }


    public class IntRanges : Ranges<int, IntRange>
    {
        public IntRanges()
        : base()
        {

        }

        public IntRanges(IEnumerable<IntRange> ranges)
            : base(ranges)
        {

        }

        public IntRanges(params IntRange[] range)
            : base(range)
        {

        }

        /// <summary>
        /// Each range is shifted by the same distance, so the sorted order of the list is kept.
        /// </summary>
        public void Offset(int dist)
        {
            var xRanges = _ranges.Select(r => r.Offset(dist)).ToList();
            _ranges.Clear();
            _ranges.AddRange(xRanges);
        }




        public override Ranges<int, IntRange> Clone()
        {
            return new IntRanges(_ranges);
        }
    }
}
