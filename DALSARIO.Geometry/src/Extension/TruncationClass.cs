/*
 * Cuts a double toward zero to a given number of decimals instead of rounding it, with the decimal
 * count allowed from 0 to 15.
 */
using System;

namespace DALSARIO.Geometry.Extension
{
    public static class TruncationClass
    {
        public static double Truncate(this double d, int decimals)
        {
            if (decimals < 0)
                throw new ArgumentOutOfRangeException("decimals", "Value must be in range 0-15.");

            if (decimals > 15)
                throw new ArgumentOutOfRangeException("decimals", "Value must be in range 0-15.");

            if (decimals == 0)
                return Math.Truncate(d);

            // Only the fractional part is scaled by the power of ten. Example: 3.14159 with 2
            // decimals gives front 3; back 0.14159 × 100 = 14.159 truncates to 14, then 0.14, so
            // the result is 3.14 within binary precision.
            double front = Math.Truncate(d);
            double back = d - front;
            double shift = Math.Pow(10, decimals);
            back = (Math.Truncate(back * shift) / shift);
            return front + back;
        }

        public static double Truncate(this double d, uint decimals)
        {
            // In an unchecked context, a uint above int.MaxValue casts to a negative int and so
            // hits the range exception.
            return Truncate(d, (int)decimals);
        }
    }
}
