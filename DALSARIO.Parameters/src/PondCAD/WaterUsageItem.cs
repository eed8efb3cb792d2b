/*
 * Plain container describing one appliance's average water use and its unit.
 */
using System;

namespace DALSARIO.Parameters.PondCAD
{
    public class WaterUsageItem
    {
        public String Appliance { get; set; } = string.Empty;
        public String Unit { get; set; } = string.Empty;
        public double AverageWaterUsed { get; set; }
    }
}
