/*
 * A closed interval of doubles from From to To, with value equality, intersection and a bracketed
 * text form.
 */
namespace DALSARIO.SewNet.SewNetEngine
{
    public class DoubleRange
    {
        public double From { get; private set; }
        public double To { get; private set; }

        public DoubleRange(double from, double to)
        {
            From = from;
            To = to;
        }

        /// <summary>
        /// Takes the larger start and the smaller end. For example, [1,5] and [3,8] give [3,5],
        /// while [1,2] and [3,4] give from 3 &gt; to 2 and return null. Touching ranges such as
        /// [1,3] and [3,4] give the single-point range [3,3].
        /// </summary>
        public DoubleRange Intersect(DoubleRange other)
        {
            double from = System.Math.Max(From, other.From),
                        to = System.Math.Min(To, other.To);
            if (from > to) return null;
            return new DoubleRange(from, to);
        }

        public override string ToString()
        {
            return string.Format("[{0} - {1}]", From, To);
        }

        public override bool Equals(object obj)
        {
            DoubleRange c = obj as DoubleRange;
            if (null == c) return false;
            return c.From == From && c.To == To;
        }

        public override int GetHashCode()
        {
            return From.GetHashCode() ^ To.GetHashCode();
        }
    }
}
