/*
 * Gives simple geometric values for a sediment storage zone and inverts its volume formula into a
 * depth, using the cubic solver in Polynomial.
 */
namespace DALSARIO.PondCAD.Engine.sedBasin
{
    public class SedimentStorageVolumeCalculator
    {
        public double averageGetSurfaceArea(double length, double width)
        {
            return length * width;
        }

        public double getL1Y1(double L1, double Y1)
        {
            return L1 / Y1;
        }

        public double getL1W1(double L1, double W1)
        {
            return L1 / W1;
        }

        public double getSedimentStorageZoneVolume(int sideSlope, double depth, double width, double length)
        {
            // Equals depth × (width − s·depth) × (length − s·depth), where s = sideSlope.
            return sideSlope * sideSlope * depth * depth * depth - sideSlope * depth * depth * (width + length) + depth * (width * length);
        }

        public double getSedimentStorageMinDepth(double volume, int sideSlope,double width, double length)
        {
            double S2 = sideSlope * sideSlope;
            double S = (-1) * (sideSlope * (width + length));
            double WL = width* length;
            double V = (-1) * (volume);
            Polynomial polynomial = new Polynomial();
            // The coefficients come from that volume formula moved to one side: s²y³ − s(W+L)y² +
            // WL·y − V = 0.
            double[] param = new double[4] { S2, S, WL, V };
            double[] results = new double[3];
            results = polynomial.solve(param);

            double y;
            //min
            y = results[0];
            // Starting from results[0], y takes any positive root that is not larger. NaN roots
            // never compare true, so they are skipped.
            for (int i = 0; i < 3; i++)
            {
                if (results[i] > 0 && results[i] <= y)
                {
                    y = results[i];
                }
            }
            return y;
        }
    }
}
