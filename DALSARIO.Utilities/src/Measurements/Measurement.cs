/*
 * Converts lengths between units by using how many of each unit make up one meter.
 */
using System;

namespace DALSARIO.Utilities.Measurements
{
    public class Measurement
    {
        public static double Convert(double value, Unit from, Unit to)
        {
            // Divides to get meters, then multiplies into the target unit. For example, 2500 mm
            // gives 2500 / 1000 * 1 = 2.5 m, and 1 m gives 3.2808399 ft.
            return value / GetConversionRate(from) * GetConversionRate(to);
        }

        private static double GetConversionRate(Unit unit)
        {
            switch (unit)
            {
                case Unit.Millimeter: return 1e3;
                case Unit.Centimeter: return 1e2;
                case Unit.Meter: return 1;
                case Unit.Kilometer: return 1e-3;
                case Unit.Inch: return 39.3700787;
                case Unit.Feet: return 3.2808399;
                // Any unit without a case throws ArgumentException.
                default: throw new ArgumentException();
            }
        }
    }
}
