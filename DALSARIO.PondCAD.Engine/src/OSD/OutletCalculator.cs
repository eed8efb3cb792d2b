using System;

namespace DALSARIO.PondCAD.Engine.OSD
{
    /// <summary>
    /// Calculate outlet size based on pond method
    /// </summary>
    public class OutletCalculator
    {
        /// <summary>
        /// Calculate the diameter Do for a circular primary outlet
        /// </summary>
        /// <param name="psd"> primary Outlet size divider</param>
        /// <param name="Cd">coefficient of disscahrge for sharp edged at half-filled</param>
        /// <param name="Ho">depth averaged to beginning and at the end of operation</param>
        /// <param name="numOrifice">number of orifice</param>
        /// <param name="Ao">area of orifice</param>
        /// <returns></returns>
        public double PrimaryOutlet(double psd, double Cd, double Ho, int numOrifice, out double Ao)
        {
            // The flow is split evenly across the orifices. A zero count gives an infinite share
            // instead of an exception.
            double A = psd / numOrifice;

            // This is the orifice equation solved for area. With psd 0.1, one orifice, Cd 0.6 and
            // Ho 1, Ao is about 0.1/(0.6*4.429) = 0.0376.
            Ao = A  / (Cd * Math.Sqrt(2 * Globals.g * Ho));
            // This converts area to circle diameter: sqrt(4*0.0376/pi) is about 0.219.
            return Math.Sqrt(4 * Ao /Math.PI);
        }
        public double SecondaryOutlet(double Qd, double Cbcw, double H)
        {
            // This is the weir equation solved for the remaining length factor. With Qd 1, Cbcw
            // 1.7 and H 0.5, the result is 1/(1.7*0.354) = 1.66. An H of zero gives infinity.
            return Qd / (Cbcw * Math.Pow(H, 1.5));
        }
    }
}
