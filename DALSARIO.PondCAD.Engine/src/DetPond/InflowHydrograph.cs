/*
 * Builds catchment inflow hydrographs for a detention pond. For every standard storm duration it
 * computes IDF rainfall, splits the depth into time steps with a rainfall fraction table and
 * removes soil losses. It then moves the resulting effective rainfall across the isochrone
 * sub-areas step by step to get per-step inflow volumes. Calculate does this once for the pervious
 * areas with SoilLossProvider and once for the impervious areas with SoilLossProviderImpervious,
 * then adds the two series per duration into a cached table and picks the non-5-minute duration
 * with the highest peak as CriticalInflowResult. BeginCalculate/EndCalculate run the same work on
 * a pool thread, and Serialize/Deserialize keep inputs and per-duration results in a versioned
 * binary layout.
 */
using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.PondCAD.Engine.Misc;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using static DALSARIO.PondCAD.Engine.DetPond.InflowHydrograph;

namespace DALSARIO.PondCAD.Engine.DetPond
{
  public class InflowHydrograph:IMESSerialize, IMESCopy<InflowHydrograph>
  {
        #region Constructor(s)
        /// <summary>
        /// Stores the design inputs without calculating anything; Calculate must be called before
        /// any result accessor is used. The lengths of the area arrays set the isochrone count, and
        /// calculateInflows takes that count from the pervious array for both area sets.
        /// </summary>
        public InflowHydrograph(double stormDuration, double fd, ARIValues ari, double twoP24h, string state, string location,
            double[] perviousCatchmentArea, double[] imperviousCatchmentArea, FCProvider fcObj, bool includeArealReduction)
        {
            // Duration is the design storm length in minutes, the unit StdDurationValues and the
            // 120/180/360 checks use. It need not be a standard value, but per-duration lookups
            // only match exact standard keys.
            Duration = stormDuration;
            // An _fd of 0 means there is no user override: the Fd getter then falls back to
            // OriginalFd, and the IDF steps keep their precalculated Fd.
            _fd = fd;
            ARI = ari;
            Rainfall = twoP24h;
            _state = state;
            _location = location;

            // The arrays are cloned, so later edits by the caller do not change this hydrograph's
            // areas.
            _perviousAreas = (double[])perviousCatchmentArea.Clone();
            _imperviousAreas = (double[])imperviousCatchmentArea.Clone();
            ARI_FCProvider = fcObj;
            _includeArealReductionFactor = includeArealReduction;
        }

        /// <summary>
        /// Leaves the area arrays and result dictionaries null and the areal reduction flag false,
        /// so an instance made this way needs Deserialize before any area- or result-based member
        /// is used.
        /// </summary>
        public InflowHydrograph() { }

        /// <summary>
        /// The reader must be positioned at the version integer that Serialize writes first; any
        /// other version throws NotImplementedException.
        /// </summary>
        public static InflowHydrograph Create(BinaryReader reader)
        {
            InflowHydrograph inflow = new InflowHydrograph();
            inflow.Deserialize(reader);

            return inflow;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Duration
        /// </summary>
        public double Duration { get;  private set; } 

        /// <summary>
        /// Fd
        /// </summary>
        public double Fd
        {
            get
            {
                // A nonzero _fd wins. Otherwise the value recorded by the last IDF precalculation
                // for Duration is returned, which stays 0 until Calculate or Deserialize has run.
                if (_fd != 0)
                    return _fd;

                return OriginalFd;
            }
            set { _fd = value; }
        }

        /// <summary>
        /// Fd
        /// </summary>
        public double OriginalFd { get; private set; }

        /// <summary>
        ///  total catchment area
        /// </summary>
        public double CatchmentArea { get { return _perviousAreas.Sum() + _imperviousAreas.Sum(); } } 

        /// <summary>
        /// KM2
        /// </summary>
        public double CatchmentAreaKm2{ get { return CatchmentArea * 0.01; } }

        /// <summary>
        /// Location
        /// </summary>
        public string Location { get { return _state + " - " + _location; } }

        /// <summary>
        /// Handed unchanged to every IDFCalculator built here. It is not written by Serialize, so a
        /// deserialized instance needs it reassigned before Calculate.
        /// </summary>
        public FCProvider ARI_FCProvider { get; set; }
        #endregion


        #region Variables


        private double _fd;
        private string _state;
        private string _location;
        /// <summary>
        /// Areas per isochrone, treated as hectares by UnitConverter.FromHaToM2. In
        /// calculateInflows, isochrone k receives the rainfall from k steps before the current row.
        /// </summary>
        private double[] _perviousAreas;
        private double[] _imperviousAreas;

        /// <summary>
        /// Keyed by standard storm duration and filled only by getEffectiveRainfall; Deserialize
        /// does not restore these dictionaries.
        /// </summary>
        private Dictionary<double, IDFOutput> _idfOutputsPervious;//may be null
        private Dictionary<double, IDFOutput> _idfOutputsImpervious;//may be null
     
        /// <summary>
        /// For each standard duration, the effective rainfall of each fraction-table step in order,
        /// or a single entry when the table has no row for that duration.
        /// </summary>
        private Dictionary<double, List<EffectiveRainfallResult>> erResultPervious;
        private Dictionary<double, List<EffectiveRainfallResult>> erResultImpervious;     
    
        /// <summary>
        /// For each standard duration, the rows from calculateInflows, ending with a zero-volume
        /// row one step after the last computed row.
        /// </summary>
        private Dictionary<double, List<InflowResult>> _inflowResultsPervious;
        private Dictionary<double, List<InflowResult>> _inflowResultsImpervious;

        //whether to include the areal reduction factor calculation
        private readonly bool _includeArealReductionFactor;

        #region Events

        /// <summary>
        /// Signalled by the worker in BeginCalculate when Calculate finishes or fails; EndCalculate
        /// waits on it, then closes and clears it.
        /// </summary>
        private ManualResetEvent evt;
        /// <summary>
        /// Holds an exception from the background Calculate until EndCalculate rethrows it and
        /// clears it.
        /// </summary>
        private Exception _calcError;

        #endregion

        #region Intemediatory
        /// <summary>
        /// Cache of pervious, impervious and total inflow per standard duration. Calculate sets it
        /// to null so that buildTableOfTotalInflow rebuilds it from fresh results.
        /// </summary>
        private Dictionary<double, TcInflowsMap> _totalInflowMap;
        #endregion

        #endregion

        /// <summary>
        /// standard storm durations
        /// </summary>
        public static double[] StdDurationValues { get { return ValuePredictorHelper.StdDurationValues; } }

        /// <summary>
        /// round duration to the closes standard clamps (5min, 10min, 15min, etc).
        /// </summary>
        /// <param name="duration"></param>
        /// <returns></returns>
        public static double ApproxDuration(double duration)
        {
            // Scans linearly for the smallest absolute difference, and the strict < keeps the
            // earlier standard value on a tie. If the standard values were 10 and 15, a duration
            // of 12.5 would give 10 and 13 would give 15. An empty table leaves approxIdx at -1,
            // and 0 is returned.
            double approx = double.MaxValue;
            int approxIdx = -1;
            for (int i = 0; i < StdDurationValues.Length; i++)
            {
                double angle2 = Math.Abs(StdDurationValues[i] - duration);
                if (angle2 < approx)
                {
                    approxIdx = i;
                    approx = angle2;
                }
            }
            if (approxIdx >= 0)
                return StdDurationValues[approxIdx];

            return 0;
        }

        /// <summary>
        /// ARI
        /// </summary>
        public ARIValues ARI { get; private set; } = ARIValues.FiveYears;

        /// <summary>
        /// Rainfall
        /// </summary>
        public double Rainfall { get; private set; } = 100;

        /// <summary>
        /// user supplied IDF coefficient.. assigned before calling Calculate()
        /// </summary>
        public double[] Coefficients { get; set; } = new double[4];

        /// <summary>
        /// it must be assigned before calling Calculate()
        /// </summary>
        public ISoilLoss SoilLossProvider { get; set; } = new SimpleSoilLoss();

        /// <summary>
        /// it must be assigned before calling Calculate()
        /// </summary>
        public ISoilLoss SoilLossProviderImpervious { get; set; } = new PostdevSoilLoss();

        /// <summary>
        /// the null-able IDF output is for pervious area with the chosen effective - storm duration
        ///  return null if the chosen storm duration does not cab be found in storm duration collection
        ///  after hydrograph calculation
        /// </summary>
        /// <param name="duration"></param>
        public IDFOutput GetIDFOutputsPervious(double duration) 
        {
            // The dictionary is created only by Calculate, so calling this before Calculate,
            // including after Deserialize alone, dereferences null. Keys are exact standard
            // durations; ApproxDuration can map a free value onto one.
            if (!_idfOutputsPervious.ContainsKey(duration))
                return null;

            return _idfOutputsPervious[duration];
        }

        /// <summary>
        /// the null-able IDF output  is for impervious area with the chosen effective - storm duration
        ///   return null if the chosen storm duration does not cab be found in storm duration collection
        ///  after hydrograph calculation
        /// </summary>
        public IDFOutput GetIDFOutputsImpervious(double duration)
        {

            // Same exact-key lookup, against the impervious IDF outputs.
            if (!_idfOutputsImpervious.ContainsKey(duration))
                return null;

            return _idfOutputsImpervious[duration];
        }



        /// <summary>
        ///  the nullable total inflow (with components of pervious and impervious inflows)
        ///  return null if the chosen storm duration does not cab be found in storm duration collection
        ///  after hydrograph calculation
        /// </summary>
        public TcInflowsMap? this[double duration] { get { return _totalInflowMap != null && _totalInflowMap.ContainsKey(duration) ? _totalInflowMap[duration] : null; } } 

        /// <summary>
        /// Set at the end of Calculate and not serialized. It stays the all-zero default struct
        /// when no duration other than 5 minutes remains.
        /// </summary>
        public MaxTcInflowMap CriticalInflowResult { get; set; } 

        /// <summary>
        /// IDF result for the design Duration itself, computed apart from the per-standard-duration
        /// outputs. The user Fd is applied whenever _fd is nonzero and differs from the
        /// precalculated value.
        /// </summary>
        public IDFOutput IDFOutput { get; private set; }


        /// <summary>
        /// return collection of inflow hydrograph for a time of concentration
        /// it may return null if the tc cannot be found in tc collection after run Calulate()
        /// </summary>
        public IList<InflowResult> this[double duration,bool pervious] 
        {
            get 
            {
                   
                // Exact-key lookup in the dictionaries filled by Calculate or Deserialize. Before
                // either has run, the dictionary is null and the lookup throws.
                if(pervious)
                {
                    if (!_inflowResultsPervious.ContainsKey(duration))
                        return null;

                    return _inflowResultsPervious[duration];
                }
                else
                {
                    if (!_inflowResultsImpervious.ContainsKey(duration))
                        return null;

                    return _inflowResultsImpervious[duration];
                }
            } 
        }

        /// <summary>
        /// the null-able effective rainfall from pervious areas
        /// return null if the chosen storm duration does not cab be found in storm duration collection
        /// after hydrograph calculation
        /// </summary>
        public List<EffectiveRainfallResult> GetERPervious(double duration)
        {
            // The stored list is returned by reference, so changes made by the caller alter the
            // kept results and what Serialize writes.
            if (!erResultPervious.ContainsKey(duration))
                return null;

            return erResultPervious[duration];
        }

        /// <summary>
        /// the null-able effective rainfall from impervious areas
        /// return null if the chosen storm duration does not cab be found in storm duration collection
        /// after hydrograph calculation
        /// </summary>
        public List<EffectiveRainfallResult> GetERImpervious(double duration)
        {
            // Same lookup for the impervious effective rainfall.
            if (!erResultImpervious.ContainsKey(duration))
                return null;

            return erResultImpervious[duration];
        }


        /// <summary>
        /// this class serves as facade (wrapper) to other class (like IDFCalculator, SoilLoss, InflowCalculator classes) 
        /// calculation is divided into several steps
        /// first : get effective rainfall
        /// second : get inflow intensity / time profile
        /// together they are: calculation of outlet discharge (catchment hydrographed)
        /// </summary>
        public void Calculate()
        {
            // Runs first so that IDFOutput and OriginalFd describe the design Duration before the
            // per-duration work starts.
            calcRainfallIntensity(Duration);

            // Clearing the cache makes findCriticalStormDuration2 rebuild the total table from
            // this run instead of returning the previous one.
            _totalInflowMap = null;
           
            // Each effective-rainfall pass must come before its inflow pass, because
            // calculateInflows reads the rainfall lists by standard duration.
            getEffectiveRainfall(out erResultPervious, out _idfOutputsPervious, SoilLossProvider);        
            calculateInflows(erResultPervious, _perviousAreas, out _inflowResultsPervious );

            getEffectiveRainfall(out erResultImpervious, out _idfOutputsImpervious,SoilLossProviderImpervious);
            calculateInflows(erResultImpervious, _imperviousAreas, out _inflowResultsImpervious);

            // Both inflow sets must exist at this point, since the total table adds pervious and
            // impervious rows index by index.
            MaxTcInflowMap maxItem;
            findCriticalStormDuration2(out maxItem);
            CriticalInflowResult = maxItem;
        }

        /// <summary>
        /// Routes effective rainfall over the isochrone areas for each standard duration. Two step
        /// lengths are reconciled: intervalTime, suggested for the standard duration, and
        /// durationIntervalTime, suggested for the design Duration, with 120, 180 and 360 minutes
        /// forced to 15×8, 30×6 and 60×6 steps. Which step is longer decides between three paths:
        /// rainfall summed in blocks (divisionFactor), isochrones grouped into fewer slots
        /// (issiSpace), or both grids kept as they are.
        /// </summary>
        private void calculateInflows(Dictionary<double, List<EffectiveRainfallResult>> erRes, double[] isochrone,
            out Dictionary<double, List<InflowResult>> inflowRes)
        {
            // Taken from the pervious array for both calls, so the impervious array must have at
            // least this many entries or the volume loop indexes past its end.
            int isochroneCount = _perviousAreas.Length;
            inflowRes = new Dictionary<double, List<InflowResult>>();
            int divisionFactor;
            double intervalTime;
            int timeIntervalNo;
            double durationIntervalTime;
            int durationIntervalNo;
            // Computed once for the design Duration. The branches below may overwrite these two
            // locals for a given standard duration, and because they are not reset, those values
            // carry into later iterations.
            ValuePredictorHelper.SuggestTimeInterval(Duration, out durationIntervalNo, out durationIntervalTime);
            for (int valueIdx = 0; valueIdx < StdDurationValues.Length; valueIdx++)
            {
                //Reset divisionFactor value
                divisionFactor = 0;

                //The smaller the duration the smaller the time interval
                double stdDur = StdDurationValues[valueIdx];

                //Let's get the time interval and the number of intervals
                ValuePredictorHelper.SuggestTimeInterval(stdDur, out timeIntervalNo, out intervalTime);

                //Adjust to match the charts
                if (Math.Round(stdDur) == 120)
                {
                    intervalTime = 15;
                    timeIntervalNo = 8;
                }
                else if (Math.Round(stdDur) == 180)
                {
                    intervalTime = 30;
                    timeIntervalNo = 6;
                }
                else if (Math.Round(stdDur) == 360)
                {
                    intervalTime = 60;
                    timeIntervalNo = 6;
                }

                // When the standard duration uses 5-minute steps, the design step is forced onto
                // the chart grid for 120, 180 or 360 minutes; otherwise it keeps its suggested or
                // carried-over value.
                if (intervalTime == 5)
                {
                    if (Math.Round(Duration) == 120)
                    {
                        durationIntervalTime = 15;
                        durationIntervalNo = 8;
                    }
                    else if (Math.Round(Duration) == 180)
                    {
                        durationIntervalTime = 30;
                        durationIntervalNo = 6;
                    }
                    else if (Math.Round(Duration) == 360)
                    {
                        durationIntervalTime = 60;
                        durationIntervalNo = 6;
                    }

                }
                else
                {
                    // A design Duration that differs from this standard duration gets the same
                    // chart-grid override. An exact match instead adopts the standard step, then
                    // switches the standard side to 5-minute steps, which makes the design step
                    // the longer one below.
                    if (Duration != stdDur)
                    {
                        if (Math.Round(Duration) == 120)
                        {
                            durationIntervalTime = 15;
                            durationIntervalNo = 8;
                        }
                        else if (Math.Round(Duration) == 180)
                        {
                            durationIntervalTime = 30;
                            durationIntervalNo = 6;
                        }
                        else if (Math.Round(Duration) == 360)
                        {
                            durationIntervalTime = 60;
                            durationIntervalNo = 6;
                        }

                    }
                    else
                    {
                        //When match
                        durationIntervalTime = intervalTime;
                        durationIntervalNo = timeIntervalNo;
                        if (Math.Round(Duration) == 120)
                        {
                            intervalTime = 5;
                            timeIntervalNo = 18;
                        }
                        else if (Math.Round(Duration) == 180)
                        {
                            intervalTime = 5;
                            timeIntervalNo = 36;
                        }
                        else if (Math.Round(Duration) == 360)
                        {
                            intervalTime = 5;
                            timeIntervalNo = 72;
                        }

                    }
                }

                // issiSpace is the number of sub-catchment slots per row. Example: 10 isochrones
                // with a 5-minute design step against a 15-minute standard step give ceil(10*5/15)
                // = 4 slots; an equal or longer design step keeps all 10.
                int issiSpace = 0;

                // With a longer design step, rows move onto the design step. For a non-matching
                // Duration, divisionFactor counts how many consecutive rainfall entries form one
                // row, e.g. 15 / 5 = 3. intervalTime then equals durationIntervalTime, so these
                // rows take the ungrouped path below.
                if (durationIntervalTime > intervalTime)
                {
                    issiSpace = isochroneCount;
                    if (Duration != stdDur)
                    {
                        divisionFactor = (int)durationIntervalTime / (int)intervalTime;
                    }

                    intervalTime = durationIntervalTime;
                    durationIntervalNo = timeIntervalNo;
                }
                else if (durationIntervalTime < intervalTime)
                {
                    issiSpace = (int)Math.Ceiling(isochroneCount * durationIntervalTime / intervalTime);
                }
                else
                {
                    issiSpace = isochroneCount;
                }


                // Throws if getEffectiveRainfall made no entry for this duration. Both loops walk
                // StdDurationValues, and a duplicate value there would make Add throw.
                List<EffectiveRainfallResult> effectiveRainfallResult = erRes[stdDur];
                List<InflowResult> inflowResult = new List<InflowResult>();
                inflowRes.Add(stdDur, inflowResult);

                double currentTime = intervalTime;
                // The row count follows a discrete convolution: the last rainfall step reaches the
                // last isochrone after count + steps - 1 rows, so 10 isochrones and 6 steps give
                // 15 rows. The branches change this for grouped slots (10, ratio 5/15, 6 steps:
                // ceil(3.33 + 5) = 9), for block sums (10, 12 steps, factor 3: ceil(10 + 4 - 1) =
                // 13) and for a matched 120, 180 or 360 duration, which uses 8 or 6 steps.
                int inflowResultCount = isochroneCount + timeIntervalNo - 1;
                if (durationIntervalTime < intervalTime)
                {
                    inflowResultCount = (int)Math.Ceiling((isochroneCount * (durationIntervalTime / intervalTime)) + timeIntervalNo - 1);
                }
                else if (divisionFactor != 0)
                {
                    inflowResultCount = (int)Math.Ceiling(isochroneCount + timeIntervalNo * (1 / (double)divisionFactor) - 1);
                }
                else if (Duration == stdDur)
                {
                    if (stdDur == 120)
                    {
                        inflowResultCount = (int)Math.Ceiling((isochroneCount * (intervalTime / durationIntervalTime)) + 8 - 1);
                    }
                    else if (stdDur == 180 || stdDur == 360)
                    {
                        inflowResultCount = (int)Math.Ceiling((isochroneCount * (intervalTime / durationIntervalTime)) + 6 - 1);
                    }

                }
                // currentTime starts at one step, so row i is stamped (i + 1) * intervalTime
                // minutes. Time and TimeInterval are truncated to whole minutes.
                for (int stormIdx = 0; stormIdx < inflowResultCount; stormIdx++, currentTime += intervalTime)
                {
                    //Create a new InflowResult each time because InflowVolumes may be unique to each inflowResult time
                    InflowResult inflow = new InflowResult();
                    inflow.Tc = stdDur;
                    inflow.TimeInterval = (int)intervalTime;
                    inflow.Time = (int)currentTime;


                    // EffectiveRainfall is the rainfall of step stormIdx, or the sum of its block
                    // of divisionFactor entries. Rows past the end of the list keep 0. Example:
                    // with factor 3 and 8 entries, row 2 sums only entries 6 and 7.
                    if (divisionFactor == 0)
                    {
                        if (stormIdx < effectiveRainfallResult.Count)
                        {
                            inflow.EffectiveRainfall = effectiveRainfallResult[stormIdx].EffectiveRainfall;
                        }
                    }
                    else
                    {
                        //effective rainfall for (intervalTime) minutes
                        if (stormIdx * divisionFactor < effectiveRainfallResult.Count)
                        {
                            if ((stormIdx + 1) * divisionFactor < effectiveRainfallResult.Count)
                            {
                                for (int i = (stormIdx * divisionFactor); i < ((stormIdx + 1) * divisionFactor); i++)
                                {
                                    inflow.EffectiveRainfall += effectiveRainfallResult[i].EffectiveRainfall;
                                }
                            }
                            //For the rest
                            else
                            {
                                for (int i = (stormIdx * divisionFactor); i < effectiveRainfallResult.Count; i++)
                                {
                                    inflow.EffectiveRainfall += effectiveRainfallResult[i].EffectiveRainfall;
                                }
                            }
                        }
                    }

                    inflow.InflowVolumes = new double[isochroneCount];

                    //"Triangular shape" rainfall method

                    int currRainfallIdx = stormIdx;
                    // Isochrone k receives the rainfall of step stormIdx - k, so one rainfall
                    // pulse moves one isochrone further each row. The volume is effective rainfall
                    // in metres times the area in square metres, giving cubic metres. A lagged
                    // index below 0 or past the list leaves the slot at 0.
                    for (int isochroneIdx = 0; isochroneIdx < isochroneCount; isochroneIdx++)
                    {
                        if (divisionFactor == 0)
                        {
                            if (currRainfallIdx >= 0 && currRainfallIdx < effectiveRainfallResult.Count)
                            {
                                inflow.InflowVolumes[isochroneIdx] = effectiveRainfallResult[currRainfallIdx].EffectiveRainfallInMeter * UnitConverter.FromHaToM2(isochrone[isochroneIdx]);
                            }
                            currRainfallIdx--;
                        }
                        else
                        {
                            // Block version of the same lag: each isochrone takes the summed
                            // rainfall of block stormIdx - k, and a short final block is summed
                            // only as far as the list goes.
                            if (currRainfallIdx >= 0
                                && currRainfallIdx * divisionFactor < effectiveRainfallResult.Count)
                            {
                                double totalERForDuration = 0;
                                if ((currRainfallIdx + 1) * divisionFactor < effectiveRainfallResult.Count)
                                {

                                    for (int i = (currRainfallIdx * divisionFactor); i < ((currRainfallIdx + 1) * divisionFactor); i++)
                                    {
                                        totalERForDuration += effectiveRainfallResult[i].EffectiveRainfallInMeter;
                                    }
                                }
                                //For the rest
                                else
                                {
                                    for (int i = (currRainfallIdx * divisionFactor); i < effectiveRainfallResult.Count; i++)
                                    {
                                        totalERForDuration += effectiveRainfallResult[i].EffectiveRainfallInMeter;
                                    }
                                }

                                inflow.InflowVolumes[isochroneIdx] = totalERForDuration * UnitConverter.FromHaToM2(isochrone[isochroneIdx]);
                            }
                            currRainfallIdx--;
                        }
                    }
                    // Ungrouped path: the row gets its own copy of every isochrone area, so later
                    // changes to the input array do not reach stored rows.
                    if (intervalTime == durationIntervalTime)
                    {
                        inflow.SubCatchmentArea = new double[isochrone.Length];
                        Array.Copy(isochrone, inflow.SubCatchmentArea, isochrone.Length);

                        inflowResult.Add(inflow);
                    }
                    else
                    {
                        // Grouped path: isochrone j goes to slot floor(j / ceil(count /
                        // issiSpace)). With 10 isochrones and 4 slots the group size is ceil(2.5)
                        // = 3, so the slots hold isochrones 0-2, 3-5, 6-8 and 9.
                        double[] tempInflowVolume = inflow.InflowVolumes;

                        inflow.SubCatchmentArea = new double[issiSpace];
                        inflow.InflowVolumes = new double[issiSpace];

                        for (int j = 0; j < isochrone.Count(); j++)
                        {
                            // A 45-minute design storm against the 180-minute standard duration
                            // uses a fixed split: the first six isochrones go to slot 0 and the
                            // rest to slot 1.
                            if (Duration == 45 && stdDur == 180)
                            {
                                if (j < 6)
                                    inflow.SubCatchmentArea[0] += isochrone[j];
                                else
                                    inflow.SubCatchmentArea[1] += isochrone[j];
                            }
                            else
                            {
                                inflow.SubCatchmentArea[(int)Math.Floor(j / Math.Ceiling((double)isochroneCount / issiSpace))] += isochrone[j];
                            }

                        }
                        // The first pass gives every slot holding a wetted isochrone the row's own
                        // effective rainfall times the grouped area. The next loop overwrites each
                        // slot whose lagged step lies inside the rainfall list, so the first-pass
                        // value remains only where it does not.
                        for (int j = 0; j < tempInflowVolume.Count(); j++)
                        {
                            if (tempInflowVolume[j] != 0)
                            {
                                inflow.InflowVolumes[(int)Math.Floor(j / Math.Ceiling((double)isochroneCount / issiSpace))] = inflow.EffectiveRainfallInMeter * UnitConverter.FromHaToM2(inflow.SubCatchmentArea[(int)Math.Floor(j / Math.Ceiling((double)isochroneCount / issiSpace))]);
                            }
                        }

                        int currRainfallIndex = stormIdx;
                        // Slot k takes the rainfall of step stormIdx - k, the same lag as the
                        // ungrouped path but counted in slots rather than isochrones.
                        for (int isochroneIdx = 0; isochroneIdx < issiSpace; isochroneIdx++)
                        {
                            if (currRainfallIndex >= 0 && currRainfallIndex < effectiveRainfallResult.Count)
                            {
                                inflow.InflowVolumes[isochroneIdx] = UnitConverter.FromHaToM2(inflow.SubCatchmentArea[isochroneIdx]) * effectiveRainfallResult[currRainfallIndex].EffectiveRainfallInMeter;
                            }
                            currRainfallIndex--;
                        }

                        inflowResult.Add(inflow);
                    }

                }
                // Applies only while the design step is still longer than the row step. Each row's
                // slot j takes the previous row's slot j-1 value, and non-zero slots are then
                // recomputed from the first row's rainfall, with -0.001 stored when a value lands
                // on a zero-area slot.
                if (durationIntervalTime > intervalTime)
                {

                    //Manually plotting the values in the right slots
                    for (int stormIdx = 1; stormIdx < inflowResult.Count(); stormIdx++)
                    {
                        for (int j = 1; j < inflowResult[stormIdx].SubCatchmentArea.Count(); j++)
                        {
                            inflowResult[stormIdx].InflowVolumes[j] = inflowResult[stormIdx - 1].InflowVolumes[j - 1];
                        }
                        for (int j = 1; j < inflowResult[stormIdx].SubCatchmentArea.Count(); j++)
                        {
                            if (inflowResult[stormIdx].InflowVolumes[j] != 0 && inflowResult[stormIdx].SubCatchmentArea[j] != 0)
                            {
                                inflowResult[stormIdx].InflowVolumes[j] = UnitConverter.FromHaToM2(inflowResult[stormIdx].SubCatchmentArea[j]) * inflowResult[0].EffectiveRainfallInMeter;
                            }
                            else if (inflowResult[stormIdx].InflowVolumes[j] != 0 && inflowResult[stormIdx].SubCatchmentArea[j] == 0)
                            {
                                inflowResult[stormIdx].InflowVolumes[j] = -0.001;
                            }

                        }
                    }

                    // If the last row's step differs from the first row's, the last row gets the
                    // first row's step and its time is shifted by the difference in steps.
                    if (inflowResult.Last().TimeInterval != inflowResult.First().TimeInterval)
                    {
                        int timeDiff = inflowResult.First().TimeInterval - inflowResult.Last().TimeInterval;
                        inflowResult.Last().TimeInterval = inflowResult.First().TimeInterval;
                        inflowResult.Last().Time = inflowResult.Last().Time + timeDiff;
                    }

                    //Plotting the last duration
                    inflowResult.Add(new InflowResult() { TimeInterval = inflowResult.First().TimeInterval, Time = (int)currentTime, Tc = stdDur, InflowVolumes = new double[issiSpace] });


                }
                else if (durationIntervalTime < intervalTime)
                {
                    // Same realignment of the last row for the grouped path.
                    if (inflowResult.Last().TimeInterval != inflowResult.First().TimeInterval)
                    {
                        int timeDiff = inflowResult.First().TimeInterval - inflowResult.Last().TimeInterval;
                        inflowResult.Last().TimeInterval = inflowResult.First().TimeInterval;
                        inflowResult.Last().Time = inflowResult.Last().Time + timeDiff;
                    }
                    //Plotting the last duration
                    inflowResult.Add(new InflowResult() { TimeInterval = inflowResult.First().TimeInterval, Time = (int)currentTime, Tc = stdDur, InflowVolumes = new double[issiSpace] });
                }
                else
                {
                    // Each duration ends with a zero-volume row one step after the last computed
                    // row. currentTime already holds that time, because the loop increment also
                    // runs after the final row: with 15-minute steps and 5 rows the rows sit at 15
                    // to 75 and the trailing row at 90.
                    inflowResult.Add(new InflowResult() { TimeInterval = (int)intervalTime, Time = (int)currentTime, Tc = stdDur, InflowVolumes = new double[issiSpace] });
                }
            }

        }

        /// <summary>
        /// Runs Calculate on a thread-pool thread and writes every result field from there, so no
        /// other member should be used until EndCalculate returns. A second call before
        /// EndCalculate replaces the event, and the first run can then no longer be awaited.
        /// </summary>
        public void BeginCalculate()
        {
            evt = new ManualResetEvent(false);
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    evt.Reset();
                    Calculate();
                }
                catch (Exception ex)
                {
                    // The exception is stored rather than thrown, because an exception escaping a
                    // thread-pool work item ends the process.
                    _calcError = ex;
                }
                finally
                {
                    evt.Set();
                }
            });
        }

        /// <summary>
        /// Blocks until the background run ends, then rethrows any stored exception with its
        /// original stack trace through ExceptionDispatchInfo. Returns at once when no run is
        /// pending.
        /// </summary>
        public void EndCalculate()
        {
            if (evt == null)
                return;
            evt.WaitOne();
            evt.Close();
            evt = null;
            Exception err = _calcError;
            _calcError = null;
            if (err != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(err).Throw();
        }

        //For bug checking
        [Conditional("DEBUG")]
        private void print(bool pervious)
        {
            // Because of the Conditional(DEBUG) attribute, calls to this method are removed from
            // builds without the DEBUG symbol. The file in the application base directory is named
            // from the ARI and the area type, and it is overwritten on every call.
            var outputPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ARI.ToString() + "InflowHydroOutput_" + (pervious ? "perv" : "impv") + ".txt");
            using (StreamWriter writer = File.CreateText(outputPath))
            {
                writer.WriteLine("Post-development output:");
                writer.WriteLine("Storm duration: " + this.Duration);
                writer.WriteLine("Rainfall: " + this.Rainfall);
                writer.WriteLine("Hydrographs: ");
                foreach (var inflowResult in pervious ? _inflowResultsPervious : _inflowResultsImpervious)
                {
                    writer.WriteLine("- duration: " + inflowResult.Key + " min");
                    writer.WriteLine("\tTime Interval   Rainfall   Inflow");
                    writer.WriteLine("\t====================================");
                    foreach (var vInfowResult in inflowResult.Value)         
                        writer.WriteLine("\t{0}  {1}s {2}m = {3}", vInfowResult.Time, vInfowResult.TimeIntervalInSecs, vInfowResult.EffectiveRainfallInMeter, vInfowResult.Inflow);

                    writer.WriteLine();
                }
            }
        }
        /// <summary>
        /// calculate IDF for the given storm duration
        /// </summary>
        /// <param name="duration"></param>
        public static IDFOutput CalcRainfallIntensity(ARIValues _ari, double _fd, double _2P24h, double duration, double CatchmentAreaKm2, string _state, string _location, double[] coeff, FCProvider ARI_FCProvider, bool _includeArealReductionFactor) => CalcRainfallIntensityEx(_ari, _fd, _2P24h, duration, CatchmentAreaKm2, _state, _location, coeff, ARI_FCProvider, _includeArealReductionFactor).output;


        /// <summary>
        /// Shared by the static CalcRainfallIntensity and by calcRainfallIntensity. It also returns
        /// the Fd as precalculated before any override, which the instance keeps as OriginalFd.
        /// </summary>
        private static (IDFOutput output, double originalFd) CalcRainfallIntensityEx(ARIValues _ari, double _fd, double _2P24h, double duration, double CatchmentAreaKm2, string _state, string _location, double[] coeff, FCProvider ARI_FCProvider, bool _includeArealReductionFactor)
        {
            IDFCalculator idfCalc = new IDFCalculator(_includeArealReductionFactor)
            {
                StormDurationMinutes = duration,
                TwoP24h = _2P24h,
                ARI = _ari,
                CatchmentArea = CatchmentAreaKm2,
                ARI_FCProvider = ARI_FCProvider
            };
            idfCalc.SetLocation(_state, _location);

            IDFOutput idfOut = idfCalc.PrecalcFactors();
            // Custom A-D coefficients replace the precalculated ones only when all four are
            // nonzero. The default array of zeros, or any single zero, keeps the calculator's
            // values.
            if (coeff.All(x => x != 0))
            {
                idfOut.A = coeff[0];
                idfOut.B = coeff[1];
                idfOut.C = coeff[2];
                idfOut.D = coeff[3];
            }

            // Captured before the override so the unmodified value survives. The override applies
            // only when a nonzero user Fd differs from it.
            double originalFd = idfOut.Fd;

            if (_fd != 0 && _fd != originalFd)
                idfOut.Fd = _fd;

            idfCalc.RainfallIntensity(idfOut);

            // The result is a new IDFOutput built from the calculator's output and the areal
            // reduction flag.
            return (new IDFOutput(idfCalc.Output, _includeArealReductionFactor), originalFd);
        }

        /// <summary>
        /// calculate IDF for the storm duration and keep the original Fd
        /// </summary>
        /// <param name="duration"></param>
        private void calcRainfallIntensity(double duration)
        {
            var (idfOutput, fd) = CalcRainfallIntensityEx(ARI, _fd, Rainfall, duration, CatchmentAreaKm2, _state, _location, Coefficients, ARI_FCProvider, _includeArealReductionFactor);
            this.IDFOutput = idfOutput;
            OriginalFd = fd;
        }

        /// <summary>
        /// Reuses one IDFCalculator for all standard durations, and ResetOutput clears the previous
        /// duration's output before each PrecalcFactors call. The user Fd is applied only to the
        /// standard duration equal to Duration, so a non-standard Duration gets no override here,
        /// although calcRainfallIntensity still applies it.
        /// </summary>
        private void getEffectiveRainfall(out Dictionary<double, List<EffectiveRainfallResult>> erRes,out Dictionary<double, IDFOutput> idfOut, ISoilLoss provider)
        {
            erRes = new Dictionary<double, List<EffectiveRainfallResult>>();
            idfOut = new Dictionary<double, IDFOutput>();
            IDFCalculator idfCalc = new IDFCalculator(_includeArealReductionFactor);
            idfCalc.TwoP24h = Rainfall;
            idfCalc.ARI = ARI;
            idfCalc.ARI_FCProvider = ARI_FCProvider;
            idfCalc.CatchmentArea = CatchmentAreaKm2;
            idfCalc.SetLocation(_state, _location);

            
            foreach (var stormDuration in StdDurationValues)
            {
                List<EffectiveRainfallResult> ereList = new List<EffectiveRainfallResult>();
                erRes.Add(stormDuration, ereList);
                idfCalc.StormDurationMinutes = stormDuration;
                idfCalc.ResetOutput();

                IDFOutput idfOutput = idfCalc.PrecalcFactors();
                if (Coefficients.All(x => x != 0))
                {
                    idfOutput.A = Coefficients[0];
                    idfOutput.B = Coefficients[1];
                    idfOutput.C = Coefficients[2];
                    idfOutput.D = Coefficients[3];
                }
                //Override default fd with user supplied fd
                if (stormDuration == Duration && _fd != 0)
                    idfOutput.Fd = _fd;

                idfCalc.RainfallIntensity(idfOutput);
                idfOut.Add(stormDuration, new IDFOutput(idfCalc.Output, _includeArealReductionFactor));
                
                // Rainfall fraction
                var type = RainfallFractionTable.TableType.Type1;
                // The location's coast side picks the fraction table: east coast uses Type2 and
                // every other side Type1.
                if (FC4UrbanCentre.Instance.Find(_state, _location).Side == LocationSide.EastCoast)
                    type = RainfallFractionTable.TableType.Type2;

                var fractionRainfall = RainfallFractionTable.GetValue(type, stormDuration);
                // Without a fraction row, the whole storm becomes one entry with the provider's
                // full initial loss and its parameterless proportional loss.
                if (fractionRainfall == null)
                {
                    // No rainfall fractional value found for this storm duration. Use the original storm duration.
                    EffectiveRainfallResult err = new EffectiveRainfallResult();
                    err.Rainfall = idfCalc.Output.EffectiveRainfallDepth;
                    err.InitialLoss = provider.InitialSoilLoss;
                    err.ProportionalLoss = provider.CalcProportionalLoss();

                    ereList.Add(err);
                }
                else
                {
                    // Initial loss is used up step by step: each step loses at most its own
                    // rainfall, and the rest carries forward. Example: an initial loss of 10 with
                    // step rainfalls 4, 8 and 6 gives losses 4, 6 and 0.
                    double currInitialLoss = provider.InitialSoilLoss;

                    for (int timeInterval = 0; timeInterval < fractionRainfall.TimeIntervalCount; timeInterval++)
                    {
                        var errTemp = new EffectiveRainfallResult();
                        errTemp.Rainfall = idfCalc.Output.EffectiveRainfallDepth * fractionRainfall.Fractions[timeInterval];
                        errTemp.InitialLoss = Math.Min(errTemp.Rainfall, currInitialLoss);
                        errTemp.ProportionalLoss = provider.CalcProportionalLoss(errTemp.Rainfall, errTemp.InitialLoss);

                        currInitialLoss -= errTemp.InitialLoss;
                        //Not supposed to happen
                        if (currInitialLoss < 0)
                            currInitialLoss = 0;

                        ereList.Add(errTemp);
                    }
                }
               
            }
            
        }

        private void findCriticalStormDuration2(out MaxTcInflowMap criticalItem)
        {
            criticalItem = new MaxTcInflowMap();


            // Returns a new dictionary, so removing a key below leaves _totalInflowMap untouched.
            IDictionary<double, MaxTcInflowMap> mapTcCritInflow = GetCriticalInflows2();

            //remove 5 minutes, separated algorithm
            if (mapTcCritInflow.ContainsKey(5))
                mapTcCritInflow.Remove(5);

            List<MaxTcInflowMap> criticalItems = mapTcCritInflow.Values.ToList();

            // Every duration whose peak equals the overall maximum is selected. The first one is
            // taken if two durations tie exactly, and a default struct is returned if none remain.
            var criticalFromItems = from c in criticalItems
                                    where c.Inflow == criticalItems.Max(o => o.Inflow)
                                    select c;


            criticalItem = criticalFromItems.FirstOrDefault();



        }


        /// <summary>
        /// return critical inflows for diff. time of concentration 
        /// </summary>
        /// <returns></returns>
        public IDictionary<double, MaxTcInflowMap> GetCriticalInflows2()
        {
            // Uses the cached table when one exists. Only Calculate resets the cache, so after
            // Deserialize the first call builds the table from the restored inflow results.
            buildTableOfTotalInflow();

            IDictionary<double, MaxTcInflowMap> mapTcCritInflow = new Dictionary<double, MaxTcInflowMap>();
            foreach (var kv in _totalInflowMap)
            {
                // Each entry describes the row with the highest total inflow; every list from
                // calculateInflows has at least its trailing row.
                mapTcCritInflow.Add(kv.Key, kv.Value.Max());
            }
            return mapTcCritInflow;
        }

        /// <summary>
        /// make critical inflow for each tc available as field collection
        /// </summary>
        private void buildTableOfTotalInflow()
        {
            // Keys, times and steps come from the pervious results. The impervious dictionary must
            // hold every one of those keys with at least as many rows, since totals are added
            // index by index.
            if (_totalInflowMap != null)
                return;

            var tcKeysCollection = _inflowResultsPervious.Keys;
            Dictionary<double, TcInflowsMap> map = new Dictionary<double, TcInflowsMap>();

            foreach (var tc in tcKeysCollection)
            {
                double[] Inflows = new double[_inflowResultsPervious[tc].Count];
                var tcInflowsPervious = _inflowResultsPervious[tc].Select(x => x.Inflow).ToArray();
                var tcInflowsImpervious = _inflowResultsImpervious[tc].Select(x => x.Inflow).ToArray();

                var timeValues = _inflowResultsPervious[tc].Select(x => x.Time).ToArray();
                var timeInterval = _inflowResultsPervious[tc].Select(x => x.TimeInterval).ToArray();

                for (int i = 0; i < tcInflowsPervious.Length; i++)
                {
                    Inflows[i] = (tcInflowsPervious[i] + tcInflowsImpervious[i]);
                }
                // The arrays are passed by reference, so the map and every copy of the struct
                // share them.
                map.Add(tc, new TcInflowsMap(tc, timeValues, timeInterval, Inflows, tcInflowsPervious, tcInflowsImpervious));
            }

            _totalInflowMap = map;
        }

        public override string ToString()
        {
            return "InflowHydrograph - ARI:" + ARI.ToString() + " , duration=" + Duration.ToString();
        }

        #region classes

        /// <summary>
        /// Series for one duration: times, step lengths, and pervious, impervious and total
        /// inflows, aligned by row index. As a struct with array fields, its copies share the same
        /// arrays.
        /// </summary>
        public struct TcInflowsMap
        {
            public double Tc;
            public int[] Time;//in minutes
            public readonly double[] InflowsPervious;
            public readonly double[] InflowsImpervious;
            public double[] InflowsTotal;
            public int[] TimeIntervals;//in minutes


            /// <summary>
            /// Leaves every array null, so Count, the indexers, Max and GetEstimatedTotalVolume
            /// throw. Only Time, TimeIntervals and InflowsTotal can be assigned later; the two
            /// readonly arrays stay null.
            /// </summary>
            public TcInflowsMap(double tc)
            {
                Tc = tc;
                Time = null;
                TimeIntervals = null;
                InflowsPervious = null;
                InflowsImpervious = null;
                InflowsTotal= null;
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

            /// <summary>
            /// it is impulse: total inflow at different time
            /// </summary>
            public double this[int idx] { get { return InflowsTotal[idx]; } }
            /// <summary>
            /// impulse of inflow at different time of nth time of concentration
            /// </summary>
            /// <param name="idx">index</param>
            /// <param name="pervious">true for pervious, false for impervious</param>
            public double this[int idx, bool pervious]
            {
                get
                {
                    if (!pervious)
                        return InflowsImpervious[idx];

                    return InflowsPervious[idx];
                }
            }

            public int Count { get { return Time.Length; } }

            /// <summary>
            /// Step of row idx in seconds, e.g. a 15-minute step gives 900.
            /// </summary>
            public int TimeIntervalInSecs(int idx) { return TimeIntervals[idx] * 60; }
            public double GetEstimatedTotalVolume()
            {
                // Multiplies the summed totals by the first row's step, which it uses for every
                // row. Example: totals 1, 2 and 1 with 15-minute steps give 4 × 900 = 3600.
                return InflowsTotal.Sum() * TimeIntervalInSecs(0);
            }

            public MaxTcInflowMap Max()
            {
                // Reports the time, step and total inflow of the peak row.
                int idx = MaxIndex();
                return new MaxTcInflowMap(Tc, Time[idx], TimeIntervals[idx], InflowsTotal[idx]);
            }

            public int MaxIndex()
            {
                // Array.IndexOf finds the first row holding the maximum, so the earlier row wins a
                // tie.
                var maxValue = InflowsTotal.Max();
                return Array.IndexOf(InflowsTotal, maxValue);
            }
        }

        /// <summary>
        /// Peak summary for one duration. The all-zero default value is what
        /// findCriticalStormDuration2 returns when no candidate remains.
        /// </summary>
        public struct MaxTcInflowMap
        {
            public double Tc;
            public int Time;//in minutes
            public int TimeInterval;//in minutes
            public double Inflow;

            public MaxTcInflowMap(double tc, int times, int timeInterval, double values)
            {
                Tc = tc;
                Time = times;
                TimeInterval = timeInterval;
                Inflow = values;
            }
        }
        #endregion

        #region Write to bin file

        /// <summary>
        /// The field order here is the binary format and must match DeserializeVer101 exactly.
        /// BinaryWriter.Write rejects a null string, so state and location must be set.
        /// Coefficients, the soil loss providers, ARI_FCProvider, the IDF output dictionaries, the
        /// areal reduction flag and the critical result are not written.
        /// </summary>
        private void SerializeVer101(BinaryWriter writer)
        {
            writer.Write(this.Duration);
            writer.Write(this.Rainfall);
            writer.Write((int)this.ARI);
            writer.Write(this._state);
            writer.Write(this._location);

            IMESSerializeHelper.Write(writer, this._perviousAreas.ToList());
            IMESSerializeHelper.Write(writer, this._imperviousAreas.ToList());

            PondSerializerHelper.Write(writer, erResultPervious);
            PondSerializerHelper.Write(writer, erResultImpervious);

            PondSerializerHelper.Write(writer, _inflowResultsPervious);
            PondSerializerHelper.Write(writer, _inflowResultsImpervious);

            writer.Write(this._fd);
            writer.Write(this.OriginalFd);


        }

        /// <summary>
        /// Reads in the order Serialize writes. The IDF output dictionaries, the total inflow cache
        /// and CriticalInflowResult are left as they were, which is null or default on a new
        /// instance.
        /// </summary>
        private void DeserializeVer101(BinaryReader reader)
        {
            this.Duration = reader.ReadDouble();
            this.Rainfall = reader.ReadDouble();


            this.ARI = (ARIValues)reader.ReadInt32();
            this._state = reader.ReadString();
            this._location = reader.ReadString();

            this._perviousAreas = IMESSerializeHelper.ReadListDouble(reader).ToArray();
            this._imperviousAreas = IMESSerializeHelper.ReadListDouble(reader).ToArray();


            this.erResultPervious = PondSerializerHelper.ReadDictList<EffectiveRainfallResult>(reader);
            this.erResultImpervious = PondSerializerHelper.ReadDictList<EffectiveRainfallResult>(reader);

            this._inflowResultsPervious = PondSerializerHelper.ReadDictList<InflowResult>(reader);
            this._inflowResultsImpervious = PondSerializerHelper.ReadDictList<InflowResult>(reader);

            this._fd = reader.ReadDouble();
            this.OriginalFd = reader.ReadDouble();
        }

        #endregion

        #region "IMESS"
        public void Serialize(BinaryWriter writer)
        {
            // The version prefix lets Deserialize pick a reader, so a new layout needs a new
            // number and a matching case there.
            int version = 101;
            writer.Write(version);
            SerializeVer101(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 101:
                    DeserializeVer101(reader);
                    return;
            }
            // Reached for any version other than 101.
            throw new NotImplementedException();
        }
        #endregion

        #region Copy
        public void CopyTo(InflowHydrograph target)
        {
            // How deep the copy goes, and which members it covers, is decided by Copy.CopyObject.
            Copy.CopyObject<InflowHydrograph>(this, target);
        }

        public void CopyFrom(InflowHydrograph source)
        {
            Copy.CopyObject<InflowHydrograph>(source, this);
        }
        #endregion
    }
}
