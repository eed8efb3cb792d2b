/*
 * Holds small rainfall-runoff helpers. One is a rational-method peak flow that weights impervious
 * and pervious areas by their runoff coefficients. The other two are ISoilLoss variants with fixed
 * initial losses.
 */
namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2
{
    public class RationalDesignStormPeakFlow
    {
        public double getDesignPeakFlow(double ImperviousArea, double PerviousArea, double imperviousCPre, double perviousCPre, double rainfallIntensity)
        {
            // Example: impervious area 2 with C 0.9 and pervious area 1 with C 0.3, at intensity
            // 100, give (1.8 + 0.3) * 100 / 360 ≈ 0.583.
            return ((ImperviousArea * imperviousCPre) + (perviousCPre * PerviousArea)) * rainfallIntensity / 360;
        }
    }

    public class SimpleSoilLoss : ISoilLoss
    {
        #region ISoilLoss Members

        public double InitialSoilLoss { get { return 10.0; } }

        public double CalcProportionalLoss(params double[] value)
        {
            // Needs at least two values; the loss is one fifth of the first minus the second.
            return (value[0] - value[1]) * 0.2;
        }

        #endregion
    }

    public class PostdevSoilLoss : ISoilLoss
    {
        #region ISoilLoss Members

        public double InitialSoilLoss { get { return 1.5; } }

        public double CalcProportionalLoss(params double[] value)
        {
            return 0;
        }

        #endregion
    }

}
