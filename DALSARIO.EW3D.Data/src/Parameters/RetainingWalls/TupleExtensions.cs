using System;

namespace DALSARIO.EW3D.Data.Parameters.RetainingWalls
{
    public static class TupleExtensions
    {
        /// <summary>
        /// Returns whether value is inside the range tuple.
        /// </summary>
        /// <param name="range"></param>
        /// <param name="value">The value to compare.</param>
        /// <param name="inclusiveLower">Whether </param>
        /// <param name="inclusiveUpper"></param>
        /// <param name="decimalPoint">To round off the comparison</param>
        /// <returns></returns>
        public static bool InRange(this Tuple<double,double> range, double value,
            bool inclusiveLower = false, bool inclusiveUpper = false, int decimalPoint = 3)
        {
            bool result = true;
            // The value is rounded to decimalPoint places, but the bounds are always rounded to 3,
            // so a decimalPoint other than 3 compares at different precisions.
            var val = Math.Round(value, decimalPoint);
            var min = Math.Round(range.Item1, 3);
            var max = Math.Round(range.Item2, 3);
            // Example: range (1.0, 2.0) with value 2.0004 rounds to 2.000 and fails unless
            // inclusiveUpper is true.
            result &= val > min && val < max;
            if (inclusiveLower)
            {
                // double.Epsilon is the smallest positive double, so this test passes only when
                // the rounded values are exactly equal.
                if (Math.Abs(val - min) < double.Epsilon)
                {
                    result = true;
                }
            }
            if (inclusiveUpper)
            {
                if (Math.Abs(val - max) < double.Epsilon)
                {
                    result = true;
                }
            }
            return result;
        }
    }
}
