/*
 * Provides double-valued ranges and sets of ranges for chainage work. DoubleRange supplies
 * CreateNew, so the generic range operations return DoubleRange. DoubleRanges supplies Clone, so
 * Union and Except return DoubleRanges.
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
    public class DoubleRange : Range<double, DoubleRange>
    {
        public double From { get; }
        public double To { get; }

        /// <summary>
        /// Uses strict comparisons in both orders and ignores IncludesStart and IncludesEnd. For
        /// example, 5 lies within (0, 10) and within (10, 0), but 0 and 10 never count as inside.
        /// </summary>
        public bool Contains(double num)
        {
            if (num > From && num < To)
                return true;
            else if (num > To && num < From)
                return true;
            else return false;
        }

       
        public DoubleRange(double from, double to, bool includesStart, bool includesEnd)
            : base(from, to, includesStart, includesEnd)
        {
            this.From = from;
            this.To = to;
        }

        /// <summary>
        /// Ranges built with two arguments include both endpoints.
        /// </summary>
        public DoubleRange(double from, double to)
            : this(from, to, true, true)
        {

        }

        protected override DoubleRange CreateNew(double from, double to, bool includesStart, bool includesEnd)
        {
            return new DoubleRange(from, to, includesStart, includesEnd);
        }
    }


    public class DoubleRanges : Ranges<double, DoubleRange>
    {
        public DoubleRanges()
        : base()
        {

        }

        public DoubleRanges(IEnumerable<DoubleRange> ranges)
            : base(ranges)
        {

        }

        public DoubleRanges(params DoubleRange[] range)
            : base(range)
        {

        }

        public override Ranges<double, DoubleRange> Clone()
        {
            // Passing the list to the constructor re-adds each range through Add, so the clone
            // gets a new list holding the same range objects.
            return new DoubleRanges(this._ranges);
        }
    }
}
