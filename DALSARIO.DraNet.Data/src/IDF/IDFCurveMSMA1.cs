/*
 * Computes first-format rainfall for a storm duration in minutes, once per fitting-coefficient
 * record. The curve fits ln(intensity) as a cubic in ln(duration). At 30 minutes and longer the
 * fitted intensity is used directly; below 30 minutes the depth comes from the fitted 30- and
 * 60-minute depths, adjusted by the factor Fd. Fd is either the stored uniform value or computed
 * from duration, TwoP24h and the location. Every result is also scaled by an areal reduction
 * factor based on the catchment area.
 */
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.IDF;
using System;
using System.Collections.Generic;
using IDF = DALSARIO.PondCAD.Engine.IDF;

namespace DALSARIO.DraNet.Data.IDF
{
    public class IDFCurveMSMA1 : IDFCurve<IDFDataMSMA1>
    {
        public IDFCurveMSMA1(IDFDataMSMA1 data, ParaIDF paraIDF) : base(data, paraIDF)
        {
        }

        public IDFDataMSMA1 Data1 => (IDFDataMSMA1)Data;

        public override Dictionary<ARIValues, IDFOutput> Calculate(double stormDuration)
        {
            // Fd is worked out once per call and shared by every ARI.
            var mFd = Data1.UseUniformFd ? Data1.UniformFd : CalFd(stormDuration, Data1.TwoP24h, Data1.LocationIndex);

            var retval = new Dictionary<ARIValues, IDFOutput>();
            foreach (var item in Data1.FittingCoefficients)
            {
                var value = stormDuration >= 30 ? avgRIMoreThan30Min(stormDuration, mFd, item.FittingCoefficient) : avgRILessThan30Min(stormDuration, mFd, item.FittingCoefficient);
                // Dictionary.Add throws if a second record has the same ARI.
                retval.Add(item.ARI, value);
            }
            return retval;
        }

        private static double CalFd(double stormDuration, double TwoP24h, int LocationIndex)
        {
            return new AjustmentFactor() { StormDuration = stormDuration, TwoP24h = TwoP24h, Location = LocationIndex }.Calculate();
        }

        private double ArealReductionFactor(double stormDuration)
        {
            return new ArealReductionFactor() { StormDuration = stormDuration, CatchmentArea = Data1.CatchmentArea }.Calculate();
        }

        private IDFOutputMSMA1 avgRILessThan30Min(double StormDuration, double realFd, Coeffs coeff)
        {
            var output = new IDFOutputMSMA1 { Fd = realFd, ArealReductionFactor = ArealReductionFactor(StormDuration) };

            // Stored as the curve value at the actual duration, while the reported intensity below
            // comes from the Fd formula, so the two need not agree.
            var LnAvgRainfallIntensity = IDFCurveMSMA1.LnAvgRainfallIntensity(coeff.a, coeff.b, coeff.c, coeff.d, StormDuration);
            output.LnAvgRainfallIntensity = LnAvgRainfallIntensity;

            // Storm depth (mm) by 30 min fitting eq.
            var LnP30RainfallIntensity = IDFCurveMSMA1.LnAvgRainfallIntensity(coeff.a, coeff.b, coeff.c, coeff.d, 30);
            double P30RainfallIntensity = Math.Exp(LnP30RainfallIntensity);
            // Depth over half an hour: intensity times 0.5 h.
            double p30_mm = P30RainfallIntensity * 0.5;

            var LnP60RainfallIntensity = IDFCurveMSMA1.LnAvgRainfallIntensity(coeff.a, coeff.b, coeff.c, coeff.d, 60);
            var P60RainfallIntensity = Math.Exp(LnP60RainfallIntensity);
            double P60RainfallDepth = P60RainfallIntensity;

            // Example: a P30 depth of 20, a P60 depth of 30 and Fd 0.5 give 20 − 0.5 × (30 − 20) =
            // 15. For a 15-minute storm, hour_mm is then 15 / 0.25 = 60.
            var dif = p30_mm - realFd * (P60RainfallDepth - p30_mm);
            var hour_mm = dif / (StormDuration / 60);

            output.IsDurationLessThan30 = true;
            output.P30LnRainfallIntensity = LnP30RainfallIntensity;
            output.P30RainfallIntensity = P30RainfallIntensity;
            output.P30RainfallDepth = p30_mm;

            output.P60LnRainfallIntensity = LnP60RainfallIntensity;
            output.P60RainfallIntensity = P60RainfallIntensity;
            output.P60RainfallDepth = P60RainfallDepth;

            output.AvgRainfallIntensity = hour_mm;
            output.AvgRainfallDepth = dif;

            output.FactoredRainfallIntensity = hour_mm * ArealReductionFactor(StormDuration);
            // Depth is derived back from the factored intensity. For example, 60 × 0.9 = 54 for a
            // 15-minute storm gives 54 × 0.25 = 13.5.
            output.FactoredRainfallDepth = output.FactoredRainfallIntensity * (StormDuration / 60);

            return output;
        }

        private IDFOutputMSMA1 avgRIMoreThan30Min(double stormDuration, double realFd, Coeffs coeff)
        {
            var output = new IDFOutputMSMA1 { Fd = realFd, ArealReductionFactor = ArealReductionFactor(stormDuration) };

            var LnAvgRainfallIntensity = IDFCurveMSMA1.LnAvgRainfallIntensity(coeff.a, coeff.b, coeff.c, coeff.d, stormDuration);
            double AvgRainfallIntensity = Math.Exp(LnAvgRainfallIntensity);

            output.IsDurationLessThan30 = false;
            output.LnAvgRainfallIntensity = LnAvgRainfallIntensity;
            output.AvgRainfallIntensity = AvgRainfallIntensity;
            output.AvgRainfallDepth = AvgRainfallIntensity * (stormDuration / 60);
            output.FactoredRainfallIntensity = AvgRainfallIntensity * ArealReductionFactor(stormDuration);
            output.FactoredRainfallDepth = output.FactoredRainfallIntensity * (stormDuration / 60);

            return output;
        }

        /// <summary>
        /// ln I = a + b·ln t + c·(ln t)² + d·(ln t)³, with t in minutes. t must be positive, as
        /// Math.Log gives −∞ at 0 and NaN below it. With only a set, say a = 4, the intensity is e⁴
        /// ≈ 54.6 at every duration.
        /// </summary>
        private static double LnAvgRainfallIntensity(double a, double b, double c, double d, double duration)
        {
            var b1 = Math.Log(duration) * b;
            var c1 = Math.Pow(Math.Log(duration), 2) * c;
            var d1 = Math.Pow(Math.Log(duration), 3) * d;
            return a + b1 + c1 + d1;
        }
    }
}
