/*
 * Pairs a time with a flow Q and exposes Q multiplied by 60 as QInMin.
 */
namespace DALSARIO.PondCAD.Data.Entities.IDF
{
    public class TimeQPair
    {
        public TimeQPair(double time, double q)
        {
            Time = time;
            Q = q;
        }

        public double Time { get; set; }

        public double Q { get; set; }

        public double QInMin { get { return Q * 60; } }
    }
}
