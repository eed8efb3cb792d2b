/*
 * Compares a value against limits, using strict bounds or a tolerance size.
 */
using System;

namespace DALSARIO.NodeBranchCompute.Helpers
{
    public static class ConstraintHelper
    {
        public static bool SmallerThan(double value, double max)
        {
            return value < max;
        }

        public static bool BiggerThan(double value, double min)
        {
            return value > min;
        }

        public static bool Between(double value, double min, double max)
        {
            // Both ends are excluded, so a value equal to min or max is neither Between nor
            // OutOfRange in the three-argument form.
            return value > min && value < max;
        }

        public static bool OutOfRange(double value, double min, double max)
        {
            return value < min || value > max;
        }

        public static bool NotEquals(double valueExpected, double valueResult, double size)
        {
            return !Equals(valueExpected, valueResult, size);
        }

        public static bool Equals(double valueExpected, double valueResult, double size)
        {
            // The tolerance is inclusive: expected 5 and result 5.05 with size 0.1 count as equal.
            return Math.Abs(valueExpected - valueResult) <= size;
        }

        public static bool OutOfRange(double value, double min, double max, double size)
        {
            // Widens each side by half a size: with min 1, max 2 and size 0.2, only values below
            // 0.9 or above 2.1 are out of range.
            return value < min - size / 2 || value > max + size / 2;
        }
    }
}
