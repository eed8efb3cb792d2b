/*
 * Builds the rainfall intensity calculator for the MSMA edition selected in the parameters. The
 * 1st-edition branch casts the current location to MSMA1Location and sets its 2P24h value, ARI and
 * location index. Any other edition casts to MSMA2Location, adds the CCF option, and then copies
 * the location's IDF coefficients into the calculator's precalculated factors.
 */
using DALSARIO.DraNet.Data.Parameters;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using FC4UrbanCentre = DALSARIO.PondCAD.Engine.IDF.FC4UrbanCentre;
using IDFCalculator = DALSARIO.PondCAD.Engine.IDF.IDFCalculator;

namespace DALSARIO.DraNet.Data
{
    public static class IDFCalculatorFactory
    {
        public static IIDFCalculator IDFCalculatorGenerator(Parameters.Parameters parameters)
        {
            if (parameters.Manual.Version == DALSARIO.Parameters.PondCAD.MSMA._1st_Edition)
            {
                MSMA1Location currentLocation = (MSMA1Location)parameters.Location.Current;
                return new IDFCalculator(parameters.Design.IncludeArealFactor) {TwoP24h = currentLocation.Location.Value2P24H, ARI = parameters.Design.ARI, Location = FC4UrbanCentre.Instance.GetIndex(currentLocation.Location)};
            }

            {
                // This branch is taken for every version other than the 1st edition, so the
                // current location must be an MSMA2Location or the cast throws.
                MSMA2Location currentLocation = (MSMA2Location) parameters.Location.Current;
                PondCAD.Engine.IDF_MSMA2.IDFCalculator calculator = new PondCAD.Engine.IDF_MSMA2.IDFCalculator(parameters.Design.IncludeArealFactor, parameters.Design.IncludeCCF)
                {
                    Location = PondCAD.Engine.IDF_MSMA2.FC4UrbanCentre.Instance.GetIndex(currentLocation.Location), ARI = parameters.Design.ARI
                };
                // Copies the parameters' IDF coefficients into the calculator's precalculated
                // factors before the calculator is returned, so callers get a calculator that is
                // already primed with these values.
                calculator.PrecalcFactors().CopyFrom(new PondCAD.Engine.IDF_MSMA2.IDFCoefficient(parameters.Location.MSMA2.IDFCoefficient));
                return calculator;
            }
        }
    }
}
