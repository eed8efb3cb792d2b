/*
 * Plain container for one rainfall record: names and period as text defaulting to empty, plus
 * numeric rainfall figures that start at zero.
 */
using System;

namespace DALSARIO.Parameters.PondCAD
{
    public class RainfallDetailItems
    {
        public String Name { get; set; } = string.Empty;
        public String RainfallStation { get; set; } = string.Empty;
        public String PeriodOfRecord { get; set; } = string.Empty;
        public double MeanAnnualRainfall { get; set; }
        public int NumberOfAnnualRainDay { get; set; }
        public int YearsOfRecord { get; set; }
        public double AverageAnnualRainfallYield { get; set; }
    }
}
