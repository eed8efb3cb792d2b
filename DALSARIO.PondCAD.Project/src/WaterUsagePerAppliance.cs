/*
 * Records one appliance's average water use and frequency, with a free-text unit label.
 */
namespace DALSARIO.PondCAD.Project
{
    public class WaterUsagePerAppliance
    {
        public string Appliance { get; set; }

        public string Unit { get; set; }

        public double AvgWaterUsed { get; set; }

        public double Frequency { get; set; }

        /// <summary>
        /// Recomputed on each read rather than stored. For example, 12.5 and 4 give 50. Unit plays
        /// no part.
        /// </summary>
        public double TotalUsage
        {
            get
            {
                return AvgWaterUsed * Frequency;
            }
        }
    }
}
