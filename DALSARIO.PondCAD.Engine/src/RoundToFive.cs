/*
 * Snaps values to multiples of five; the clamped variants return min or max unchanged when the
 * value falls outside the range.
 */
using System;

namespace DALSARIO.PondCAD.Engine
{
    public static class RoundToFive
    {
        public static double Round(double v)
        {
            // Adding 2 before removing the remainder rounds whole numbers to the nearest five,
            // e.g. 12 gives 14 - 4 = 10 and 13 gives 15 - 0 = 15.
            return v + 2 - (v + 2) % 5;
        }

        public static double Round(double v, double min, double max)
        {
            if (v < min) return min;
            if (v > max) return max;

            // Rounds to a whole number first, with exactly .5 going down, e.g. 12.5 gives 12 and
            // then 10, while 12.6 gives 13 and then 15.
            var vf = v - Math.Truncate(v) <= 0.5 ? Math.Floor(v) : Math.Ceiling(v);

            return vf + 2 - (vf + 2) % 5;
        }

        public static double RoundUp(double v, double min, double max)
        {
            if (v < min) return min;
            if (v > max) return max;

            // Removes the remainder and adds five if there was one, e.g. 11 gives 10 + 5 = 15 and
            // 10 stays 10; the result can exceed max, e.g. 11 with max 12 gives 15.
            var vf = v - (v % 5);
            if((v % 5) > 0)
                vf += 5;

            return vf;
        }
    }
}
