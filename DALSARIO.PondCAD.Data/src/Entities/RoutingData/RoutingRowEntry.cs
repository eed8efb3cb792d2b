/*
 * Holds one time step of a routing run as eight doubles copied from the constructor. DesignResult
 * reads WL for its minimum and maximum water levels and Q2 for the peak flow per ARI.
 */
namespace DALSARIO.PondCAD.Data.Entities.RoutingData
{
    public class RoutingRowEntry
    {
        public double Time { get; set; }
        public double I2 { get; set; }
        public double Iave { get; set; }
        public double SQ1 { get; set; }
        public double Q1 { get; set; }
        public double SQ2 { get; set; }
        public double Q2 { get; set; }
        public double WL { get; set; }

        public RoutingRowEntry(
            double time, double i2,
            double iave, double sq1,
            double q1, double sq2, double q2, double wl
            )
        {
            Time =  time;
            I2 = i2;
            Iave = iave;
            SQ1 = sq1;
            Q1 = q1;
            SQ2 = sq2;
            Q2 = q2;
            WL = wl;
        }
    }
}
