/*
 * Builds inflow hydrographs for a catchment split into pervious and impervious isochrone zones,
 * one hydrograph per standard storm duration of the chosen state, and adds the two sides into a
 * total-inflow table from which the peak is picked. Calculate_TimeArea first computes the IDF
 * output for the design Duration. It then derives effective rainfall per standard duration for
 * each side, as regional temporal fractions of the rainfall depth less initial and proportional
 * soil losses, and convolves it over the zone areas into per-step InflowResult lists.
 * Calculate_RationalMethod instead fills both sides from supplied Tc and peak-flow pairs. Both
 * reset TotalInflowMap so that buildTableOfTotalInflow rebuilds it from the two result
 * dictionaries, which must share keys and record counts.
 */
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using IDFOutput = DALSARIO.PondCAD.Engine.IDF_MSMA2.IDFOutput;
using IDFCalculator = DALSARIO.PondCAD.Engine.IDF_MSMA2.IDFCalculator;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2
{
    public class InflowHydrograph : IMESSerialize, IMESCopy<InflowHydrograph>
    {
        /// <summary>
        /// Set only by the parameterised constructor from the state. It supplies both the standard
        /// durations that every result dictionary is keyed by and the list that time intervals are
        /// suggested from.
        /// </summary>
        StdDuration _stdDurationHelper;
        
        string _state;
        string _location;
        /// <summary>
        /// Zone areas in hectares, as the conversion with FromHaToM2 shows, ordered by isochrone so
        /// that index j is the zone reached j steps after rainfall falls.
        /// </summary>
        double[] _perviousAreas;
        double[] _imperviousAreas;
        Region regionArea;

        /// <summary>
        /// These two settings are not written by Serialize, so an instance restored by Deserialize
        /// holds the default values.
        /// </summary>
        readonly ParaIDF _paraIDF;
        readonly bool _includeCCF;

        /// <summary>
        /// Every dictionary below is keyed by a standard duration value, except the rational-method
        /// results, which are keyed by the supplied Tc values.
        /// </summary>
        Dictionary<double, IIDFOutput> _idfOutputsPervious;
        Dictionary<double, IIDFOutput> _idfOutputsImpervious;
        Dictionary<double, List<EffectiveRainfallResult>> erResultPervious;
        Dictionary<double, List<EffectiveRainfallResult>> erResultImpervious;
        Dictionary<double, List<InflowResult>> _inflowResultsPervious;
        Dictionary<double, List<InflowResult>> _inflowResultsImpervious;

        /// <summary>
        /// Snaps a duration to the nearest standard value, after optional rounding through
        /// RoundToFive bounded by the list's minimum and maximum. Ties keep the earlier entry
        /// because the comparison is strict: for values {10, 15, 20} and 17.5 the differences are
        /// 7.5, 2.5 and 2.5, so 15 is returned. An empty list leaves nearestIdx at -1 and gives 0.
        /// </summary>
        public static double ApproxDuration(StdDuration stdHelper, double duration, bool needsRounding)
        {
            if (needsRounding)
            {
                duration = RoundToFive.Round(duration, stdHelper.StdDurationValues.Min(), stdHelper.StdDurationValues.Max());
            }

            double minDiff = double.MaxValue;
            int nearestIdx = -1;
            for (int i = 0; i < stdHelper.StdDurationValues.Length; i++)
            {
                double diff = Math.Abs(stdHelper.StdDurationValues[i] - duration);
                if (diff < minDiff)
                {
                    nearestIdx = i;
                    minDiff = diff;
                }
            }

            if (nearestIdx >= 0) return stdHelper.StdDurationValues[nearestIdx];
            return 0d;
        }

        /// <summary>
        /// Loss models for the two sides. They are read only inside getEffectiveRainfall, so
        /// replacing them takes effect on the next Calculate_TimeArea.
        /// </summary>
        public ISoilLoss SoilLossProvider { get; set; } = new SimpleSoilLoss();
        public ISoilLoss SoilLossProviderImpervious { get; set; } = new PostdevSoilLoss();

        /// <summary>
        /// The area arrays are cloned, so later edits to the caller's arrays do not change this
        /// hydrograph. Coefficients is not a parameter and must be assigned before calculating,
        /// because every IDF run copies it into its factors.
        /// </summary>
        public InflowHydrograph(double stormDuration, ARIValues ari, string state, string location, double[] perviousCatchmentArea, double[] imperviousCatchmentArea, Region region, ParaIDF paraIDF, bool includeCCF)
        {
            Duration = stormDuration;
            ARI = ari;
            _state = state;
            _stdDurationHelper = StdDuration.StdDurationComputer(_state);
            _location = location;

            _perviousAreas = (double[])perviousCatchmentArea.Clone();
            _imperviousAreas = (double[])imperviousCatchmentArea.Clone();
            regionArea = region;

            _paraIDF = paraIDF;
            _includeCCF = includeCCF;
        }

        /// <summary>
        /// Used by Create and by deserialization, which then fill every field that Serialize wrote.
        /// </summary>
        public InflowHydrograph()
        {

        }

        public static InflowHydrograph Create(BinaryReader reader)
        {
            InflowHydrograph inflowHydrograph = new InflowHydrograph();
            inflowHydrograph.Deserialize(reader);
            return inflowHydrograph;
        }


        public ARIValues ARI { get; private set; }
        public double Duration { get; private set; }
        /// <summary>
        /// Total of both sides in hectares. The km² value divides by 100, for example 250 ha gives
        /// 2.5, and is the area handed to the IDF calculator.
        /// </summary>
        public double CatchmentArea
        {
            get { return _perviousAreas.Sum() + _imperviousAreas.Sum(); }
        }
        public double CatchmentAreaKm2 {
            get { return CatchmentArea * 0.01; }
        }
        public string Location { get { return _state + " - " + _location; } }
        public IDFCoefficient Coefficients { get; set; }
        public IIDFOutput IDFOutput { get; private set; }
        /// <summary>
        /// Returns null for a duration that was not calculated. The dictionary itself is built only
        /// by Calculate_TimeArea, so calling this before that, or after Deserialize, throws.
        /// </summary>
        public IIDFOutput GetIDFOutputsPervious(double duration)
        {
            if (!_idfOutputsPervious.ContainsKey(duration)) return null;
            return _idfOutputsPervious[duration];
        }
        public IIDFOutput GetIDFOutputsImpervious(double duration)
        {
            if (!_idfOutputsImpervious.ContainsKey(duration)) return null;
            return _idfOutputsImpervious[duration];
        }
        /// <summary>
        /// Returns null until the total table has been built, and for any duration not in it.
        /// </summary>
        public TcInflowsMap? this[double duration] { get => TotalInflowMap != null && TotalInflowMap.ContainsKey(duration) ? TotalInflowMap[duration] : null; }

        /// <summary>
        /// Raw per-side records for one duration. It returns null for an unknown key and throws if
        /// no calculation or deserialization has filled the dictionaries.
        /// </summary>
        public IList<InflowResult> this[double duration, bool pervious]
        {
            get
            {
                if (pervious) return _inflowResultsPervious.ContainsKey(duration) ? _inflowResultsPervious[duration] : null;
                return _inflowResultsImpervious.ContainsKey(duration) ? _inflowResultsImpervious[duration] : null;
            }
        }

        /// <summary>
        /// Effective-rainfall steps for one side. They are filled only by Calculate_TimeArea or
        /// restored by Deserialize.
        /// </summary>
        public List<EffectiveRainfallResult> GetERPervious(double duration)
        {
            if (!erResultPervious.ContainsKey(duration)) return null;
            return erResultPervious[duration];
        }

        public List<EffectiveRainfallResult> GetERImpervious(double duration)
        {
            if (!erResultImpervious.ContainsKey(duration)) return null;
            return erResultImpervious[duration];
        }

        /// <summary>
        /// Cached sum of the pervious and impervious inflows. While it is non-null,
        /// buildTableOfTotalInflow returns at once, so every recalculation must set it to null
        /// first.
        /// </summary>
        public Dictionary<double, TcInflowsMap> TotalInflowMap { get; private set; }

        /// <summary>
        /// The order matters. Each call to calculateInflows reads the effective rainfall produced
        /// just before it for the same side, and the final call builds TotalInflowMap only after
        /// both sides exist. Its critical item is discarded, so the call serves to fill the table.
        /// </summary>
        public void Calculate_TimeArea()
        {
            this.calcRainfallIntensity(this.Duration);
            // clear out previous calculations, if any
            TotalInflowMap = null;

            getEffectiveRainfall(ref erResultPervious, ref _idfOutputsPervious, SoilLossProvider, regionArea, _paraIDF, _includeCCF);
            calculateInflows(erResultPervious, _perviousAreas, ref _inflowResultsPervious);

            getEffectiveRainfall(ref erResultImpervious, ref _idfOutputsImpervious, SoilLossProviderImpervious, regionArea, _paraIDF, _includeCCF);
            calculateInflows(erResultImpervious, _imperviousAreas, ref _inflowResultsImpervious);

            findCriticalStormDuration2(out MaxTcInflowMap _);
        }

        /// <summary>
        /// Convenience overload for a single Tc and peak-flow pair.
        /// </summary>
        public void Calculate_RationalMethod(double intervalTime, (double Tc, double Peakflow) qCritical)
        {
            Calculate_RationalMethod(intervalTime, new List<(double Tc, double Peakflow)> { qCritical });
        }

        /// <summary>
        /// Both sides receive flows built from the same Qcritical list and the same interval. Each
        /// Tc becomes a dictionary key, so a repeated Tc throws from Dictionary.Add.
        /// </summary>
        public void Calculate_RationalMethod(double intervalTime, List<(double Tc, double Peakflow)> Qcritical)
        {
            this.calcRainfallIntensity(this.Duration);
            TotalInflowMap = null;

            calculateInflows_RationalMethod(ref _inflowResultsPervious, intervalTime, Qcritical);
            calculateInflows_RationalMethod(ref _inflowResultsImpervious, intervalTime, Qcritical);

            findCriticalStormDuration2(out MaxTcInflowMap _);
        }

        /// <summary>
        /// Convolves effective rainfall over the isochrone zones for each standard duration.
        /// timeIntPond is the step suggested for the design Duration and timeInterval the step for
        /// the standard duration. If the pond step is coarser, several rainfall steps are summed
        /// per output step. If it is finer, zones are merged into fewer subcatchments. If they are
        /// equal, plain convolution is used. Each list ends with an extra all-zero record.
        /// </summary>
        private void calculateInflows(Dictionary<double, List<EffectiveRainfallResult>> erRes, double[] isochrone, ref Dictionary<double, List<InflowResult>> inflowRes)
        {
            var isozoneLen = isochrone.Length;
            inflowRes = new Dictionary<double, List<InflowResult>>();

            double timeInterval;
            int numOfInterval;
            double timeIntPond;
            int timeIntPondWholeNumber;
            
            ValuePredictorHelper.SuggestTimeInterval(_stdDurationHelper.list2, Duration, out timeIntPondWholeNumber, out timeIntPond);

            for (int a = 0; a < _stdDurationHelper.StdDurationValues.Length; a++)
            {
                // Zero means rainfall steps map one to one onto output steps. Any other value is
                // the number of rainfall steps summed into one output step.
                int frequencyMultiplyer = 0;
                double frequencyDuration = _stdDurationHelper.StdDurationValues[a];
                ValuePredictorHelper.SuggestTimeInterval(_stdDurationHelper.list2, frequencyDuration, out numOfInterval, out timeInterval);

                int outputSubcatchmentCount = 0;
                // Chooses the regime. For a coarser pond step the multiplier uses integer division
                // after truncation, for example 15 and 5 give 3, and the output keeps every zone.
                // For a finer pond step the subcatchment count is ceil(zones × pond / interval),
                // for example 24 zones with 5 and 15 give 8, unless the design Duration is at
                // least the standard duration or the special pair applies.
                if (timeIntPond > timeInterval)
                {
                    outputSubcatchmentCount = isozoneLen;
                    frequencyMultiplyer = (int)timeIntPond / (int)timeInterval;
                    timeInterval = timeIntPond;
                    timeIntPondWholeNumber = numOfInterval;
                }
                else if (timeIntPond < timeInterval)
                {
                    if (Duration >= frequencyDuration) outputSubcatchmentCount = isozoneLen;
                    else if (Duration == 2880 && frequencyDuration == 4320) outputSubcatchmentCount = 16;
                    else outputSubcatchmentCount = (int)Math.Ceiling(isozoneLen * (double)timeIntPond / (double)timeInterval);

                }
                else outputSubcatchmentCount = isozoneLen;

                // getEffectiveRainfall adds an entry for every standard duration, so this lookup
                // succeeds only after it has run with the same helper.
                var efRains = erRes[frequencyDuration];
                var inflowResults = new List<InflowResult>();
                // The list is registered before it is filled. Later steps in the loop read earlier
                // records back through inflowResults.
                inflowRes.Add(frequencyDuration, inflowResults);
                double time = timeInterval;
                // A convolution of n rainfall steps over z zones lasts z + n − 1 steps, for
                // example 10 zones and 6 steps give 15. In the finer case the zone count is scaled
                // first: 24 zones at 5/15 with 4 steps gives ceil(8 + 3) = 11. In the coarser case
                // the step count is divided: 10 zones, 12 steps and multiplier 3 give ceil(10 + 4
                // − 1) = 13.
                int timeSlots = isozoneLen + numOfInterval - 1;
                if (timeIntPond < timeInterval)
                {
                    timeSlots = (int)Math.Ceiling(isozoneLen * (((double)timeIntPond / (double)timeInterval)) + numOfInterval - 1);
                }
                else if (frequencyMultiplyer != 0) timeSlots = (int)Math.Ceiling(isozoneLen + numOfInterval * (1 / (double)frequencyMultiplyer) - 1);

                for (int i = 0; i < timeSlots; ++i)
                {

                    // Time marks the end of each step, so the first record sits at one interval,
                    // not at zero.
                    var hydrograph = new InflowResult();
                    hydrograph.Tc = frequencyDuration;
                    hydrograph.TimeInterval = (int)timeInterval;
                    hydrograph.Time = (int)time;
                    if (frequencyMultiplyer == 0)
                    {
                        if (i < efRains.Count)
                        {
                            hydrograph.EffectiveRainfall = efRains[i].EffectiveRainfall;
                        }
                    }
                    else if (Duration == 4320 && frequencyDuration == 2880)
                    {
                        if (i < efRains.Count)
                        {
                            // For this duration pair, every 6 output steps draw on 9 rainfall
                            // steps, and each shared step is split in half. Within the first
                            // block, step 0 gets e0 + e1/2, step 1 gets e1/2 + e2, step 2 gets e3
                            // + e4/2, and so on up to step 5, which gets e7/2 + e8. xtimes shifts
                            // each later block by 3 inputs, so step 6 starts again at e9.
                            int xtimes = i / 6 * 3;
                            if (i % 6 == 0)
                            {
                                if (i + 1 + xtimes < efRains.Count)
                                    hydrograph.EffectiveRainfall = efRains[i + xtimes].EffectiveRainfall + efRains[i + 1 + xtimes].EffectiveRainfall / 2;
                            }
                            else if (i % 6 == 1)
                            {
                                if (i + 1 + xtimes < efRains.Count)
                                    hydrograph.EffectiveRainfall = efRains[i + xtimes].EffectiveRainfall / 2 + efRains[i + 1 + xtimes].EffectiveRainfall;
                            }
                            else if (i % 6 == 2)
                            {
                                if (i + 2 + xtimes < efRains.Count)
                                    hydrograph.EffectiveRainfall = efRains[i + 1 + xtimes].EffectiveRainfall + efRains[i + 2 + xtimes].EffectiveRainfall / 2;
                            }
                            else if (i % 6 == 3)
                            {
                                if (i + 2 + xtimes < efRains.Count)
                                    hydrograph.EffectiveRainfall = efRains[i + 1 + xtimes].EffectiveRainfall / 2 + efRains[i + 2 + xtimes].EffectiveRainfall;
                            }
                            else if (i % 6 == 4)
                            {
                                if (i + 3 + xtimes < efRains.Count)
                                    hydrograph.EffectiveRainfall = efRains[i + 2 + xtimes].EffectiveRainfall + efRains[i + 3 + xtimes].EffectiveRainfall / 2;
                            }
                            else if (i % 6 == 5)
                            {
                                if (i + 3 + xtimes < efRains.Count)
                                    hydrograph.EffectiveRainfall = efRains[i + 2 + xtimes].EffectiveRainfall / 2 + efRains[i + 3 + xtimes].EffectiveRainfall;
                            }
                        }
                    }
                    else if ((i * frequencyMultiplyer) < efRains.Count)
                    {
                        // Sums the block of rainfall steps that belongs to this output step. For
                        // example, multiplier 3 and i = 2 sum steps 6 to 8. The last block stops
                        // at the end of the list when it runs short.
                        if (((i + 1) * frequencyMultiplyer) < efRains.Count)
                        {
                            for (int x = i * frequencyMultiplyer; x < ((i + 1) * frequencyMultiplyer); ++x)
                            {
                                hydrograph.EffectiveRainfall += efRains[x].EffectiveRainfall;
                            }
                        }
                        else
                        {
                            for (int x = i * frequencyMultiplyer; x < (efRains.Count); ++x)
                            {
                                hydrograph.EffectiveRainfall += efRains[x].EffectiveRainfall;
                            }
                        }

                    }

                    // One volume per zone for this step, sized to the full zone count even when
                    // zones are merged further on.
                    hydrograph.InflowVolumes = new double[isozoneLen];

                    // io walks backwards as j rises, so zone j receives the rainfall of step i −
                    // j, which is discrete convolution. At i = 2, zone 0 gets step 2, zone 1 gets
                    // step 1, zone 2 gets step 0, and later zones get nothing.
                    var io = i;
                    for (int j = 0; j < isozoneLen; ++j)
                    {
                        if (frequencyMultiplyer == 0)
                        {
                            if ((io >= 0) && io < efRains.Count)
                            {
                                // Area in m² times rainfall in metres gives a volume in m³.
                                hydrograph.InflowVolumes[j] = UnitConverter.FromHaToM2(isochrone[j]) * efRains[io].EffectiveRainfallInMeter;
                            }
                            --io;
                        }
                        else
                        {
                            if ((io >= 0) && (io * frequencyMultiplyer) < efRains.Count)
                            {
                                // The interleaved half-step sums of this pair are not plain
                                // blocks, so the step rainfall is read back from the record
                                // already built i − j steps earlier. j ≤ i keeps that index
                                // non-negative.
                                if (Duration == 4320 && frequencyDuration == 2880 && j <= i)
                                {
                                    double efranInMeter;
                                    if (j == 0)
                                    {
                                        efranInMeter = hydrograph.EffectiveRainfallInMeter;
                                    }
                                    else
                                    {
                                        efranInMeter = inflowResults[i - j].EffectiveRainfallInMeter;
                                    }
                                    hydrograph.InflowVolumes[j] = UnitConverter.FromHaToM2(isochrone[j]) * efranInMeter;
                                }
                                else
                                {
                                    // Sum of the grouped rainfall for step io, truncated at the
                                    // end of the list in the same way as the step rainfall above.
                                    double efranInMeter = 0;
                                    if (((io + 1) * frequencyMultiplyer) < efRains.Count)
                                    {
                                        for (int x = io * frequencyMultiplyer; x < (io + 1) * frequencyMultiplyer; x++)
                                        {
                                            efranInMeter += efRains[x].EffectiveRainfallInMeter;
                                        }
                                    }
                                    else
                                    {
                                        for (int x = io * frequencyMultiplyer; x < (efRains.Count); x++)
                                        {
                                            efranInMeter += efRains[x].EffectiveRainfallInMeter;
                                        }
                                    }

                                    hydrograph.InflowVolumes[j] = UnitConverter.FromHaToM2(isochrone[j]) * efranInMeter;
                                }
                            }
                            --io;
                        }
                    }

                    // With equal steps, the record keeps one area per zone. The areas are copied
                    // so that records do not share the caller's array.
                    if (timeInterval == timeIntPond)
                    {
                        hydrograph.SubCatchmentArea = new double[isochrone.Length];
                        Array.Copy(isochrone, hydrograph.SubCatchmentArea, isochrone.Length);

                        inflowResults.Add(hydrograph);
                    }
                    else
                    {
                        // Otherwise zones are merged into outputSubcatchmentCount groups, and the
                        // merged areas and volumes are rebuilt into new arrays.
                        var inflowVolume = hydrograph.InflowVolumes;
                        hydrograph.SubCatchmentArea = new double[outputSubcatchmentCount];
                        hydrograph.InflowVolumes = new double[outputSubcatchmentCount];
                        
                        // Folds 24 zones into 16 groups. Every run of three zones becomes two
                        // groups, and the middle zone is split half to each. This relies on the
                        // zone array having at least 24 entries and on the count of 16 set for
                        // this pair earlier.
                        if (Duration == 2880 && frequencyDuration == 4320)
                        {
                            hydrograph.SubCatchmentArea[0] = isochrone[0] + isochrone[1]/2;
                            hydrograph.SubCatchmentArea[1] = isochrone[2] + isochrone[1] / 2;
                            hydrograph.SubCatchmentArea[2] = isochrone[3] + isochrone[4] / 2;
                            hydrograph.SubCatchmentArea[3] = isochrone[5] + isochrone[4] / 2;
                            hydrograph.SubCatchmentArea[4] = isochrone[6] + isochrone[7] / 2;
                            hydrograph.SubCatchmentArea[5] = isochrone[8] + isochrone[7] / 2;
                            hydrograph.SubCatchmentArea[6] = isochrone[9] + isochrone[10] / 2;
                            hydrograph.SubCatchmentArea[7] = isochrone[11] + isochrone[10] / 2;
                            hydrograph.SubCatchmentArea[8] = isochrone[12] + isochrone[13] / 2;
                            hydrograph.SubCatchmentArea[9] = isochrone[14] + isochrone[13] / 2;
                            hydrograph.SubCatchmentArea[10] = isochrone[15] + isochrone[16] / 2;
                            hydrograph.SubCatchmentArea[11] = isochrone[17] + isochrone[16] / 2;
                            hydrograph.SubCatchmentArea[12] = isochrone[18] + isochrone[19] / 2;
                            hydrograph.SubCatchmentArea[13] = isochrone[20] + isochrone[19] / 2;
                            hydrograph.SubCatchmentArea[14] = isochrone[21] + isochrone[22] / 2;
                            hydrograph.SubCatchmentArea[15] = isochrone[23] + isochrone[22] / 2;

                        }
                        else
                        {
                            for (int j = 0; j < isochrone.Count(); ++j)
                            {
                                // For this pair, the first 8 zones form group 0 and the rest form
                                // group 1, so at least two groups are needed.
                                if (Duration == 180 && frequencyDuration == 2880)
                                {
                                    if (j < 8) hydrograph.SubCatchmentArea[0] += isochrone[j];
                                    else hydrograph.SubCatchmentArea[1] += isochrone[j];
                                }
                                else
                                {
                                    // Zone j goes to group floor(j / ceil(zones / groups)). With
                                    // 24 zones and 8 groups the group size is 3, so zone 7 lands
                                    // in group 2. When the group count equals the zone count, the
                                    // size is 1 and the mapping is identity.
                                    hydrograph.SubCatchmentArea[(int)Math.Floor(j / Math.Ceiling((double)isozoneLen / outputSubcatchmentCount))] += isochrone[j];
                                }
                            }
                        }

                        for (int j = 0; j < inflowVolume.Count(); ++j)
                        {
                            if (inflowVolume[j] != 0)
                            {
                                hydrograph.InflowVolumes[(int)Math.Floor(j / Math.Ceiling((double)isozoneLen / outputSubcatchmentCount))]
                                    = hydrograph.EffectiveRainfallInMeter * UnitConverter.FromHaToM2(hydrograph.SubCatchmentArea[
                                        (int)Math.Floor(j / Math.Ceiling((double)isozoneLen / outputSubcatchmentCount))]);
                            }
                        }

                        // Convolves again over the merged groups: group j takes the rainfall of
                        // step i − j. This replaces any values written into these slots above.
                        var ioo = i;
                        for (int j = 0; j < outputSubcatchmentCount; ++j)
                        {   
                            if ((ioo >= 0) && ioo < efRains.Count)
                            {
                                hydrograph.InflowVolumes[j] = UnitConverter.FromHaToM2(hydrograph.SubCatchmentArea[j]) * efRains[ioo].EffectiveRainfallInMeter;
                            }
                            --ioo;
                        }

                        inflowResults.Add(hydrograph);
                    }
                    // Advances by the step chosen for this duration, which in the coarser case is
                    // the pond step.
                    time += timeInterval;
                }
                
                //This is for condition durations < 30 minute for Short Duration Value
                if (timeIntPond > timeInterval)
                {
                    
                    // Coarser-step case. Each record from the second onward takes the previous
                    // record's volumes shifted one group to the right, so the shift cascades in
                    // order. Non-zero entries are then recomputed from the group area and the
                    // first record's rainfall. Column 0 and the first record are left as they are.
                    for (int i = 1; i < inflowResults.Count(); ++i)
                    {
                        for (int j = 1; j < inflowResults[i].SubCatchmentArea.Count(); ++j)
                        {
                            //Rearrange the inflow volume to match the propere Time Interval
                            inflowResults[i].InflowVolumes[j] = inflowResults[i - 1].InflowVolumes[j - 1];
                        }

                        for (int j = 1; j < inflowResults[i].SubCatchmentArea.Count(); ++j)
                        {
                            if (inflowResults[i].InflowVolumes[j] != 0) 
                            {
                             
                                //Calculate effective Rainfall for new Time Interval
                                if (inflowResults[i].SubCatchmentArea[j] != 0)
                                {
                                    inflowResults[i].InflowVolumes[j] = UnitConverter.FromHaToM2(inflowResults[i].SubCatchmentArea[j]) * inflowResults[0].EffectiveRainfallInMeter;
                                }
                                else inflowResults[i].InflowVolumes[j] = (-0.001);


                            }
                        }
                    }
                    
                    // If the last record's interval differs from the first, it is aligned to the
                    // first and its Time is moved by the difference. For example, with a first
                    // interval of 15 and a last of 10, Time grows by 5.
                    if (inflowResults.Last().TimeInterval != inflowResults.First().TimeInterval)
                    {
                        var subtracter = inflowResults.First().TimeInterval - inflowResults.Last().TimeInterval;
                        inflowResults.Last().TimeInterval = inflowResults.First().TimeInterval;
                        inflowResults.Last().Time = inflowResults.Last().Time + subtracter;

                    }
                    // Closing record one step after the last, with all volumes zero and no areas
                    // set.
                    inflowResults.Add(new InflowResult()
                    {
                        TimeInterval = inflowResults.First().TimeInterval,
                        Time = (int)time,
                        Tc = frequencyDuration,
                        InflowVolumes = new double[outputSubcatchmentCount]
                    }
                    );
                    
                }
                else if (timeIntPond < timeInterval)
                {   
                    // Same end alignment as in the coarser case, applied when the pond step is
                    // finer.
                    if (inflowResults.Last().TimeInterval != inflowResults.First().TimeInterval)
                    {
                        var subtracter = inflowResults.First().TimeInterval - inflowResults.Last().TimeInterval;
                        inflowResults.Last().TimeInterval = inflowResults.First().TimeInterval;
                        inflowResults.Last().Time = inflowResults.Last().Time + subtracter;
                        
                    }
                    inflowResults.Add(new InflowResult()
                    {
                        TimeInterval = inflowResults.First().TimeInterval,
                        Time = (int)time,
                        Tc = frequencyDuration,
                        InflowVolumes = new double[outputSubcatchmentCount]
                    }
                    );
                }
                else
                {
                    // Equal steps need no alignment, so only the closing zero record is appended.
                    inflowResults.Add(new InflowResult()
                    {
                        TimeInterval = (int)timeInterval,
                        Time = (int)time,
                        Tc = frequencyDuration,
                        InflowVolumes = new double[outputSubcatchmentCount]
                    }
                            );
                }
            }
        }

        /// <summary>
        /// Returns the corner points of a rational-method hydrograph. When the storm lasts no
        /// longer than tc, the points are 0, a rise to Q × D / tc at D, and a fall to zero at D +
        /// tc. For example, tc 30, D 20 and Q 6 give (20, 4) and (50, 0). Longer storms give a
        /// trapezoid that holds Q from tc to D.
        /// </summary>
        public static List<(double, double)> RationalInflowGraph(double tc, double stormDuration, double peakFlow)
        {
            var output = new List<(double, double)>();

            output.Add((0d, 0d));

            if (stormDuration <= tc)
            {
                output.Add((stormDuration, peakFlow / tc * stormDuration));
                output.Add((stormDuration + tc, 0));
            }
            else
            {
                output.Add((tc, peakFlow));
                output.Add((stormDuration, peakFlow));
                output.Add((stormDuration + tc, 0));
            }

            return output;
        }

        /// <summary>
        /// Samples a rational hydrograph for each Tc into one-value records every intervalTime. The
        /// step count is truncated to an integer. When D equals Tc to two decimals, the hydrograph
        /// is a triangle that rises to the peak at D and reaches zero at 2D. Otherwise it rises
        /// over D, holds the peak until Tc, and falls to zero at Tc + D. For example, D 30, Tc 60,
        /// Q 9 and step 15 give 4.5, 9, 9, 9, 4.5 and 0.
        /// </summary>
        private void calculateInflows_RationalMethod(ref Dictionary<double, List<InflowResult>> inflowRes, double intervalTime, List<(double Tc, double Peakflow)> Qcritical)
        {
            var stormDuration = this.Duration;
            inflowRes = new Dictionary<double, List<InflowResult>>();
            for (int i = 0; i < Qcritical.Count; i++)
            {
                var frequencyDuration = Qcritical[i].Tc;
                double timeInterval = intervalTime;
                int numOfInterval;
                if (Math.Round(stormDuration, 2) == Math.Round(frequencyDuration, 2))
                    numOfInterval = (int)(2 * frequencyDuration / intervalTime);
                else
                    numOfInterval = (int)((frequencyDuration + stormDuration) / intervalTime);


                var inflowResults = new List<InflowResult>();
                inflowRes.Add(frequencyDuration, inflowResults);
                double time = timeInterval;
                int timeSlots = numOfInterval;
                for (int j = 0; j < timeSlots; ++j)
                {

                    var hydrograph = new InflowResult();
                    hydrograph.Tc = frequencyDuration;
                    hydrograph.TimeInterval = (int)timeInterval;
                    hydrograph.Time = (int)time;
                    // The single slot holds the flow rate at this time rather than a volume per
                    // zone, and RationalInflows reads it back from index 0.
                    hydrograph.InflowVolumes = new double[1];

                    if (Math.Round(stormDuration, 2) == Math.Round(frequencyDuration, 2))
                        if (time <= Math.Round(stormDuration, 2))
                            hydrograph.InflowVolumes[0] = Qcritical[i].Peakflow / stormDuration * time;
                        else
                            hydrograph.InflowVolumes[0] = Qcritical[i].Peakflow / stormDuration * (2 * stormDuration) - Qcritical[i].Peakflow / stormDuration * time;
                    else
                    {
                        if (time <= Math.Round(stormDuration, 2))
                            hydrograph.InflowVolumes[0] = Qcritical[i].Peakflow / stormDuration * time;
                        else if (Math.Round(stormDuration, 2) < time && (time <= frequencyDuration)) hydrograph.InflowVolumes[0] = Qcritical[i].Peakflow;
                        else
                            hydrograph.InflowVolumes[0] = Qcritical[i].Peakflow / stormDuration * (frequencyDuration + stormDuration) - Qcritical[i].Peakflow / stormDuration * time;
                    }
                    inflowResults.Add(hydrograph);
                    time += timeInterval;
                }
            }
        }

        /// <summary>
        /// Exists only in DEBUG builds, where it writes one text file per ARI and side into the
        /// application's base directory.
        /// </summary>
        [Conditional("DEBUG")]
        private void print(bool pervious)
        {
            using (var writer = File.CreateText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ARI.ToString() + "InflowHydroOutput_" + (pervious ? "perv" : "impv") + ".txt")))
            {
                writer.WriteLine("Post-development output:");
                writer.WriteLine("Storm duration: " + Duration.ToString());
                writer.WriteLine("Hydrographs: ");

                var inflows = pervious ? _inflowResultsPervious : _inflowResultsImpervious;
                foreach (var a in inflows)
                {
                    writer.WriteLine("- duration: " + a.Key.ToString() + " min");
                    writer.WriteLine("\tTime Interval   Rainfall   Inflow");
                    writer.WriteLine("\t====================================");
                    foreach (var res in a.Value)
                    {
                        writer.WriteLine("\t{0}  {1}s {2}m = {3}", res.Time, res.TimeIntervalInSecs, res.EffectiveRainfallInMeter, res.Inflow);
                    }
                    writer.WriteLine();
                }
            }
            
        }


        /// <summary>
        /// CCF is applied only when both the settings and the caller ask for it. The calculator's
        /// precalculated factors are overwritten by the supplied Coefficients before the intensity
        /// is computed, and the result is wrapped together with the areal-reduction flag.
        /// </summary>
        public static IDFOutput CalcRainfallIntensity(
            ARIValues ARI,
            IDFCoefficient Coefficients,
            double CatchmentAreaKm2,
            string state,
            string location,
            double duration,
            ParaIDF paraIDF,
            bool includeCCF)
        {
            CCFEnum includeCCFEnum = paraIDF.IncludeCCF == CCFEnum.Include && includeCCF ? CCFEnum.Include : CCFEnum.NotInclude;
            var calc = new IDFCalculator(paraIDF.IncludeArealReductor, includeCCFEnum)
            {
                StormDurationMinutes = duration,
                ARI = ARI,
                CatchmentArea = CatchmentAreaKm2
            };
            calc.SetLocation(state, location);

            var output = calc.PrecalcFactors();
            output.CopyFrom(Coefficients); // copy input from form
            calc.RainfallIntensity(output);

            return new IDFOutput(calc.Output, paraIDF.IncludeArealReductor);
        }

        /// <summary>
        /// Stores the design-duration result in IDFOutput, using the current Coefficients and the
        /// area in km².
        /// </summary>
        private void calcRainfallIntensity(double duration)
        {
            IDFOutput = CalcRainfallIntensity(ARI, Coefficients, CatchmentAreaKm2, _state, _location, duration, _paraIDF, _includeCCF);
        }

        /// <summary>
        /// One calculator is reused for every standard duration, so its output is reset before each
        /// run. Each duration stores its IDF output and a list of effective-rainfall steps.
        /// </summary>
        private void getEffectiveRainfall(ref Dictionary<double, List<EffectiveRainfallResult>> erRes, ref Dictionary<double, IIDFOutput> idfOut,
                                            ISoilLoss provider, Region region, ParaIDF paraIDF, bool includeCCF)
        {
            erRes = new Dictionary<double, List<EffectiveRainfallResult>>();
            idfOut = new Dictionary<double, IIDFOutput>();

            CCFEnum includeCCFEnum = paraIDF.IncludeCCF == CCFEnum.Include && includeCCF ? CCFEnum.Include : CCFEnum.NotInclude;
            var rainfallCalc = new IDFCalculator(_paraIDF.IncludeArealReductor, includeCCFEnum);
            rainfallCalc.CatchmentArea = CatchmentAreaKm2;
            rainfallCalc.ARI = ARI;
            rainfallCalc.SetLocation(_state, _location);

            foreach (var frequencyDuration in _stdDurationHelper.StdDurationValues)
            {
                List<EffectiveRainfallResult> efres = new List<EffectiveRainfallResult>();

                erRes.Add(frequencyDuration, efres);
                rainfallCalc.StormDurationMinutes = frequencyDuration;
                rainfallCalc.ResetOutput();

                var ii = rainfallCalc.PrecalcFactors();
                ii.CopyFrom(Coefficients); // copy input from form
                rainfallCalc.RainfallIntensity(ii);

                idfOut.Add(frequencyDuration, new IDFOutput(rainfallCalc.Output, _paraIDF.IncludeArealReductor));

                // With no temporal pattern for this duration and region, a single step carries the
                // whole depth, the full initial loss and the provider's default proportional loss.
                var fractionRainfall = RainfallFractionTable.GetValue(frequencyDuration, region);

                if (fractionRainfall == null)
                {
                    var t = new EffectiveRainfallResult();
                    t.Rainfall = rainfallCalc.Output.EffectiveRainfallDepth;
                    t.InitialLoss = provider.InitialSoilLoss;
                    t.ProportionalLoss = provider.CalcProportionalLoss();
                    efres.Add(t);
                    continue;
                }
               
                // The initial loss acts as a budget that is used up front to back, each step
                // taking min(rain, remaining). With a budget of 10 and step rains of 4, 8 and 12,
                // the losses are 4, 6 and 0. The clamp keeps the budget from going negative.
                var loss = provider.InitialSoilLoss;
                for (int j = 0; j < fractionRainfall.TimeIntervalCount; ++j)
                {
                    var ef = new EffectiveRainfallResult();
                    ef.Rainfall = rainfallCalc.Output.EffectiveRainfallDepth * fractionRainfall.Fractions[j];
                    ef.InitialLoss =  Math.Min(ef.Rainfall, loss);
                    ef.ProportionalLoss = provider.CalcProportionalLoss(ef.Rainfall, ef.InitialLoss);
                    loss -= ef.InitialLoss;

                    if (loss < 0) loss = 0;

                    efres.Add(ef);
                }
            }
        }

        /// <summary>
        /// Builds the total table through GetCriticalInflows2 and picks the first duration whose
        /// peak equals the overall maximum. With no durations the result is the default struct.
        /// </summary>
        private void findCriticalStormDuration2(out MaxTcInflowMap criticalItem)
        {
            criticalItem = new MaxTcInflowMap();

            var criticalItems = GetCriticalInflows2().Values.ToList();
            var criticalItems2 = criticalItems.Where(c => c.Inflow == criticalItems.Max(o => o.Inflow));
            criticalItem = criticalItems2.FirstOrDefault();
        }
        /// <summary>
        /// Builds the cached table if needed, then maps each duration to its peak record. An empty
        /// inflow array makes Max throw.
        /// </summary>
        public IDictionary<double, MaxTcInflowMap> GetCriticalInflows2()
        {
            buildTableOfTotalInflow();

            var dict = new Dictionary<double, MaxTcInflowMap>();
            foreach (var pair in TotalInflowMap)
            {
                dict.Add(pair.Key, pair.Value.Max());
            }

            return dict;
        }

        /// <summary>
        /// Reads the rational-method flow series for one Tc from the impervious side. The key must
        /// exist.
        /// </summary>
        public double[] RationalInflows(double duration)
        {
            return _inflowResultsImpervious[duration].Select(x => x.InflowVolumes[0]).ToArray();
        }

        /// <summary>
        /// Keys, times and intervals come from the pervious side, so the impervious side must hold
        /// the same keys and at least as many records per key. Step i of the total is the sum of
        /// the two Inflow values at i.
        /// </summary>
        private void buildTableOfTotalInflow()
        {
            if (TotalInflowMap != null)
            {
                return;
            }

            var keyCollection = _inflowResultsPervious.Keys;
            var totalmap = new Dictionary<double, TcInflowsMap>();
            

            foreach (var key in keyCollection)
            {
                var res = new double[_inflowResultsPervious[key].Count];
                var resPervious = _inflowResultsPervious[key].Select(x => x.Inflow).ToArray();
                var resImpervious = _inflowResultsImpervious[key].Select(x => x.Inflow).ToArray();
                var times = _inflowResultsPervious[key].Select(x => x.Time).ToArray();
                var timeInts = _inflowResultsPervious[key].Select(x => x.TimeInterval).ToArray();

                for (int i = 0; i < resPervious.Length; ++i)
                {
                    res[i] = resPervious[i] + resImpervious[i];
                }

                totalmap.Add(key, new TcInflowsMap(key, times, timeInts, res, resPervious, resImpervious));
            }

            TotalInflowMap = totalmap;
        }

        public override string ToString()
        {
            return "InflowHydrograph - ARI:" + ARI.ToString() + " , duration=" + Duration.ToString();
        }

        #region IMESSerializable Members

        /// <summary>
        /// Writes the version number first so that Deserialize can choose the matching layout.
        /// </summary>
        public void Serialize(System.IO.BinaryWriter writer)
        {
            int curVer = 101;
            writer.Write(curVer);
            SerializeVer101(writer);
        }

        /// <summary>
        /// IDF outputs, coefficients, loss providers and the total table are not written.
        /// TotalInflowMap stays null after loading, so the table is rebuilt on first use.
        /// </summary>
        private void SerializeVer101(BinaryWriter writer)
        {
            writer.Write(Duration);
            writer.Write((int)ARI);
            writer.Write(_state);
            writer.Write(_location);
            IMESSerializeHelper.Write(writer, _perviousAreas.ToList());
            IMESSerializeHelper.Write(writer, _imperviousAreas.ToList());
            PondSerializerHelper.Write(writer, erResultPervious);
            PondSerializerHelper.Write(writer, erResultImpervious);
            PondSerializerHelper.Write(writer, _inflowResultsPervious);
            PondSerializerHelper.Write(writer, _inflowResultsImpervious);
        }

        private void DeserializeVer100(BinaryReader reader)
        {
            Duration = reader.ReadDouble();
            ARI = (ARIValues)reader.ReadInt32();
            _state = reader.ReadString();
            _location = reader.ReadString();
            // Version 100 stored a catchment area here. It is read and discarded to keep the
            // stream aligned, because the area is now derived from the zone arrays.
            _ = reader.ReadDouble();  // _catchmentArea
            _perviousAreas = IMESSerializeHelper.ReadListDouble(reader).ToArray();
            _imperviousAreas = IMESSerializeHelper.ReadListDouble(reader).ToArray();
            erResultPervious = PondSerializerHelper.ReadDictList<EffectiveRainfallResult>(reader);
            erResultImpervious = PondSerializerHelper.ReadDictList<EffectiveRainfallResult>(reader);
            _inflowResultsPervious = PondSerializerHelper.ReadDictList<InflowResult>(reader);
            _inflowResultsImpervious = PondSerializerHelper.ReadDictList<InflowResult>(reader);
        }

        private void DeserializeVer101(BinaryReader reader)
        {
            Duration = reader.ReadDouble();
            ARI = (ARIValues)reader.ReadInt32();
            _state = reader.ReadString();
            _location = reader.ReadString();
            _perviousAreas = IMESSerializeHelper.ReadListDouble(reader).ToArray();
            _imperviousAreas = IMESSerializeHelper.ReadListDouble(reader).ToArray();
            erResultPervious = PondSerializerHelper.ReadDictList<EffectiveRainfallResult>(reader);
            erResultImpervious = PondSerializerHelper.ReadDictList<EffectiveRainfallResult>(reader);
            _inflowResultsPervious = PondSerializerHelper.ReadDictList<InflowResult>(reader);
            _inflowResultsImpervious = PondSerializerHelper.ReadDictList<InflowResult>(reader);
        }

        /// <summary>
        /// Any version other than 100 or 101 throws.
        /// </summary>
        public void Deserialize(System.IO.BinaryReader reader)
        {
            var ver = reader.ReadInt32();
            switch (ver)
            {
                case 100:
                    DeserializeVer100(reader);
                    break;

                case 101:
                    DeserializeVer101(reader);
                    break;

                default:
                    throw new Exception();
            }
        }

        #endregion IMESSerializable Members

        /// <summary>
        /// Copying is delegated to Copy.CopyObject in both directions.
        /// </summary>
        public void CopyTo(InflowHydrograph target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(InflowHydrograph source)
        {
            Copy.CopyObject(source, this);
        }

        /// <summary>
        /// Parallel arrays indexed by time step for one duration. The constructor that takes only
        /// tc leaves every array null, so Count, the indexers and Max throw on such a value.
        /// </summary>
        public struct TcInflowsMap
        {
            public double Tc;
            public int[] Time;
            public readonly double[] InflowsPervious;
            public readonly double[] InflowsImpervious;
            public double[] InflowsTotal;
            public int[] TimeIntervals;

            public TcInflowsMap(double tc)
            {
                Tc = tc;
                Time = null;
                TimeIntervals = null;
                InflowsPervious = null;
                InflowsImpervious = null;
                InflowsTotal = null;
            }

            public TcInflowsMap(double tc, int[] times, int[] timeInts, double[] values, double[] valuesPervious, double[] valuesImpervious)
            {
                Tc = tc;
                Time = times;
                TimeIntervals = timeInts;
                InflowsPervious = valuesPervious;
                InflowsImpervious = valuesImpervious;
                InflowsTotal = values;
            }

            public double this[int idx] { get => InflowsTotal[idx]; }
            public double this[int idx, bool pervious]
            {
                get
                {
                    return pervious ? InflowsPervious[idx] : InflowsImpervious[idx];
                }
            }

            public int Count { get => Time.Length; }

            /// <summary>
            /// Treats the stored interval as minutes, so 15 gives 900.
            /// </summary>
            public int TimeIntervalInSecs(int idx) { return TimeIntervals[idx] * 60; }

            /// <summary>
            /// Array.IndexOf returns the first index of the maximum, so ties resolve to the
            /// earliest time step.
            /// </summary>
            public MaxTcInflowMap Max()
            {
                var maxIdx = MaxIndex();
                return new MaxTcInflowMap(Tc, Time[maxIdx], TimeIntervals[maxIdx], InflowsTotal[maxIdx]);
            }

            public int MaxIndex()
            {
                var maxInflow = InflowsTotal.Max();
                return Array.IndexOf(InflowsTotal, maxInflow);
            }
        }

        /// <summary>
        /// Snapshot of the peak step of one duration, holding its Tc, time, interval and total
        /// inflow.
        /// </summary>
        public struct MaxTcInflowMap
        {
            public double Tc;
            public int Time;
            public int TimeInterval;
            public double Inflow;

            public MaxTcInflowMap(double tc, int times, int timeInterval, double values)
            {
                Tc = tc;
                Time = times;
                TimeInterval = timeInterval;
                Inflow = values;
            }
        }
    }
}
