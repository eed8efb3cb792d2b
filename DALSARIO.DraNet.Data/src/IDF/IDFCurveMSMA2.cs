/*
 * Computes MSMA2 rainfall by running the engine's IDF_MSMA2 calculator once per
 * fitting-coefficient record and keeping its effective intensity. Depth is that intensity times
 * the duration in hours.
 */
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using System.Collections.Generic;
using FCDetail = DALSARIO.PondCAD.Engine.IDF_MSMA2.FCDetail;

namespace DALSARIO.DraNet.Data.IDF
{
    public class IDFCurveMSMA2 : IDFCurve<IDFDataMSMA2>
    {
        public IDFCurveMSMA2(IDFDataMSMA2 data, ParaIDF paraIDF) : base(data, paraIDF) { }

        private IDFDataMSMA2 DataMSMA2 => (IDFDataMSMA2)Data;

        public override Dictionary<ARIValues, IDFOutput> Calculate(double stormDuration)
        {
            // Minutes to hours, e.g. 90 → 1.5.
            var durationHours = stormDuration / 60.0;

            var retval = new Dictionary<ARIValues, IDFOutput>();
            foreach (var fccoeffPair in DataMSMA2.FittingCoefficients)
            {
                var coeff = fccoeffPair.FittingCoefficient.ToCoefficient();
                // A new calculator is made for every ARI; IncludeCCF from the parameters goes to
                // its constructor.
                var idfCalc = new PondCAD.Engine.IDF_MSMA2.IDFCalculator(false, ParaIDF.IncludeCCF);
                {
                    idfCalc.Location = 0;
                    idfCalc.ARI = fccoeffPair.ARI;
                    idfCalc.StormDurationMinutes = stormDuration;
                    idfCalc.PrecalcFactors();

                    // The record's coefficients are loaded into Output after PrecalcFactors and
                    // before Analyze.
                    idfCalc.Output.CopyFrom(coeff);

                    idfCalc.Analyze();
                }
                var value = new IDFOutputMSMA2()
                {
                    AvgRainfallIntensity = idfCalc.EffectiveRainfallIntensity,
                    AvgRainfallDepth = idfCalc.EffectiveRainfallIntensity * durationHours
                };
                // Add throws if two records share an ARI.
                retval.Add(fccoeffPair.ARI, value);
            }

            return retval;
        }
    }
}
