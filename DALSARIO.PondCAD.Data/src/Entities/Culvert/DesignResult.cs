/*
 * Holds the outcome of one culvert design calculation: the chosen section, velocities, discharges
 * and head values. The governing end is fixed at construction, and every other value is set
 * afterwards.
 */
namespace DALSARIO.PondCAD.Data.Entities.Culvert
{
    public class DesignResult
    {
        public DesignResult(GoverningEnd governEnd)
        {
            this.GoverningEnd = governEnd;
        }

        public CulvertType Culvert { get; set; }
        /// <summary>
        /// This is the only read-only member, and the constructor assigns it.
        /// </summary>
        public GoverningEnd GoverningEnd { get; }
        public double OutletVelocity { get; set; }
        public double OutletDepth { get; set; }
        public double FullVelocity { get; set; }
        public double FullDischarge { get; set; }
        public double Discharge { get; set; }
        public double Hwi { get; set; }
        public int ChannelNumber { get; set; }
        public double Hc { get; set; }
        public double Hwo { get; set; }
        public double H { get; set; }
        public double Ls { get; set; }
        public double Ho { get; set; }
    }
}
