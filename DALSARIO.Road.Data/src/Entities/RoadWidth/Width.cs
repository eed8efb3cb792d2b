/*
 * Holds a pair of width values, Before and After, that can only be set at construction. Arithmetic
 * works on each component separately and returns new instances. Min and Max pick the smaller or
 * larger of the two values.
 */
using System;
using System.Linq;

namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    public class Width
    {
        public double Before { get; private set; }
        public double After { get; private set; }
        public Width() : this(0) { }
        /// <summary>
        /// A single value sets both ends, so new Width(2) is (2, 2).
        /// </summary>
        public Width(double width) : this(width, width) { }
        public Width(double before, double after)
        {
            Before = before;
            After = after;
        }
        /// <summary>
        /// Add gives the same result as the + operator. Both leave the operands unchanged.
        /// </summary>
        public Width Add(Width w)
        {
            return new Width(Before + w.Before, After + w.After);
        }
        /// <summary>
        /// Each component is added on its own, for example (2, 3) + (1, 1) = (3, 4).
        /// </summary>
        public static Width operator +(Width a, Width b)
        {
            return new Width(a.Before + b.Before, a.After + b.After);
        }
        public static Width operator -(Width a, Width b)
        {
            return new Width(a.Before - b.Before, a.After - b.After);
        }
        public static Width operator *(Width a, double scale)
        {
            return new Width(a.Before * scale, a.After * scale);
        }
        public static Width operator *(double scale, Width a)
        {
            return a * scale;
        }
        /// <summary>
        /// This is double division, so a scale of 0 gives infinity or NaN instead of throwing.
        /// </summary>
        public static Width operator /(Width a, double scale)
        {
            return new Width(a.Before / scale, a.After / scale);
        }
        /// <summary>
        /// For example, Width(4, 2) gives Min 2 and Max 4.
        /// </summary>
        public double Min
        {
            get { return Math.Min(Before, After); }
        }
        public double Max
        {
            get { return Math.Max(Before, After); }
        }
    }
}
