/*
 * Supplies a region's standard storm durations in minutes, each with a hint of how many time
 * intervals to split the storm into. The static factory picks the subclass from a state name. Each
 * subclass keeps a fixed duration array and builds a dictionary whose keys are exactly those
 * durations. SuggestTimeInterval can therefore find an exact entry for every standard duration.
 */
using System;
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2
{
    public abstract class StdDuration
    {
        public abstract double[] StdDurationValues { get; }
        public abstract IDictionary<double, TimeIntervalHint> list2 { get; }

        public static StdDuration StdDurationComputer(string state)
        {

            // The comparison is case-insensitive through ToLower. Sarawak and Sabah share one
            // table and Brunei has its own; every other name falls through to the West Malaysia
            // table. A null state throws on ToLower.
            if (state.ToLower() == "sarawak" || state.ToLower() == "sabah")
            {
                return new StdDurationEMalaysia();
            }
            else if (state.ToLower() == "brunei")

            {
                return new StdDurationBrunei();
            }
            else
            {
                return new StdDurationWMalaysia();
            }
        }
    }

    public class StdDurationBrunei : StdDuration
    {

        //2021-07-02, 15', 1h changed to 3.0h and 6.0h
        static readonly double[] stdDuration = /* DurationBrunei */  new double[]
        {
            3.0 * 60, 6.0 * 60,12 * 60, 24 * 60, 72 * 60
        };

        /// <summary>
        /// Returns a clone so callers cannot alter the shared static array.
        /// </summary>
        public override double[] StdDurationValues
        {
            get { return stdDuration.Clone() as double[]; }
        }
        public override IDictionary<double, TimeIntervalHint> list2
        {
            get
            {
                // A new dictionary is built on every read. Each hint divides its duration into the
                // given count: 24 * 60 = 1440 minutes over 8 intervals gives 180-minute steps.
                return /* list2Brunei */ new Dictionary<double, TimeIntervalHint>
                {
                     { 3.0 * 60, new TimeIntervalHint(3.0 * 60, 3) },
                     { 6.0 * 60, new TimeIntervalHint(6.0 * 60, 6) },
                     {12.0 * 60, new TimeIntervalHint(12.0 * 60, 12) },
                     {24.0 * 60, new TimeIntervalHint(24.0 * 60, 8) },
                     {72.0 * 60, new TimeIntervalHint(72.0 * 60, 3) }
                };
            }
        }
    }

    public class StdDurationEMalaysia : StdDuration
    {

        /// <summary>
        /// Durations are in minutes and ascending. list2 below must carry the same values as keys,
        /// since SubcatchmentAreaProvider sizes its arrays by looking each one up there.
        /// </summary>
        static readonly double[] stdDuration = /* durationsEM */  new double[]
        {
            15, 30, 60, 180,360,720, 1440, 2800, 4320
        };

        public override double[] StdDurationValues
        {
            get { return stdDuration.Clone() as double[]; }
        }
        public override IDictionary<double, TimeIntervalHint> list2
        {
            get
            {
                // Entries are written in ascending key order. SuggestTimeInterval compares
                // neighbouring keys in the order the dictionary enumerates them, so the order
                // matters.
                return /* list2EM */ new Dictionary<double, TimeIntervalHint>
                {
                    {15.0, new TimeIntervalHint(15.0, 3) },
                    {30.0, new TimeIntervalHint(30.0, 6) },
                    {60.0, new TimeIntervalHint(60.0, 12) },
                    {180.0, new TimeIntervalHint(180.0, 12) },
                    {360.0, new TimeIntervalHint(360, 12) },
                    {720.0, new TimeIntervalHint(720, 12) },
                    {1440.0, new TimeIntervalHint(1440.0,24) },
                    {2800.0, new TimeIntervalHint(2800, 24) },
                    {4320.0, new TimeIntervalHint(4320.0,24) }
                };
            }
        }
    }

    public class StdDurationWMalaysia : StdDuration
    {

        /// <summary>
        /// This table has the same layout as the East Malaysia one except for its eighth duration.
        /// </summary>
        static readonly double[] stdDuration = /* durations */  new double[]
        {
            15, 30, 60, 180,360,720, 1440, 2880, 4320
        };

        public override double[] StdDurationValues
        {
            get { return stdDuration.Clone() as double[]; }
        }
        public override IDictionary<double, TimeIntervalHint> list2
        {
            get
            {
                return /* list2 */ new Dictionary<double, TimeIntervalHint>
                                       {
                                           {15.0, new TimeIntervalHint(15.0, 3) },
                                           {30.0, new TimeIntervalHint(30.0, 6) },
                                           {60.0, new TimeIntervalHint(60.0, 12) },
                                           {180.0, new TimeIntervalHint(180.0, 12) },
                                           {360.0, new TimeIntervalHint(360, 12) },
                                           {720.0, new TimeIntervalHint(720, 12) },
                                           {1440.0, new TimeIntervalHint(1440.0,24) },
                                           {2880.0, new TimeIntervalHint(2880, 24) },
                                           {4320.0, new TimeIntervalHint(4320.0,24) }
                                       };
            }
        }
    }
}
