/*
 * Gives readable names to IComparable.CompareTo results, which the range classes use for all
 * endpoint comparisons. The receiver must not be null, because CompareTo is called on it.
 */
using System;



namespace DALSARIO.Road.Engine.Ranges
{
    public static class IComparableExtensions
    {
        public static bool EqualWith<T>(this T one, T other)
            where T : IComparable
        {
            return one.CompareTo(other) == 0;
        }


        public static bool GreaterThan<T>(this T one, T other)
            where T : IComparable
        {
            return one.CompareTo(other) > 0;
        }


        public static bool SmallerThan<T>(this T one, T other)
            where T : IComparable
        {
            return one.CompareTo(other) < 0;
        }
    }
}
