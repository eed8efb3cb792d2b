/*
 * Maps a storm duration to a suggested interval count and interval length, using a fixed table
 * keyed by the standard durations. Every table entry works out to 5-minute intervals (e.g. 60
 * splits into 12), so between table points the nearest key decides only the count.
 */
using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.DetPond
{
    public static class ValuePredictorHelper
    {
        private static readonly double[] stdDuration = new double[] { 5, 10, 15, 30, 45, 60, 120, 180, 360 };
        /// <summary>
        /// Returns a copy each time, so callers cannot change the shared array.
        /// </summary>
        public static double[] StdDurationValues { get { return stdDuration.Clone() as double[]; } }

        static IDictionary<double, TimeIntervalHint> list2 = new Dictionary<double, TimeIntervalHint>
        {
            { 5, new TimeIntervalHint( 5, 1) },
            { 10, new TimeIntervalHint( 10, 2) },
            { 15, new TimeIntervalHint( 15, 3) },
            { 30, new TimeIntervalHint( 30, 6) },
            { 45, new TimeIntervalHint( 45, 9) },
            { 60, new TimeIntervalHint( 60, 12) },
            { 120, new TimeIntervalHint( 120, 24) },
            { 180, new TimeIntervalHint( 180, 36) },
            { 360, new TimeIntervalHint( 360, 72) },
        };

        /// <summary>
        /// Both outputs stay 0 for NaN and for durations below 5 or above 360.
        /// </summary>
        public static void SuggestTimeInterval(double tc, out int intervalCount, out double intervalTime)
        {
            intervalCount = 0;
            intervalTime = 0;

            if (double.IsNaN(tc))
            {
                return;
            }

            if (list2.ContainsKey(tc))
            {
                TimeIntervalHint tih = list2[tc];
                intervalCount = tih.TimeIntervalCount;
                intervalTime = tih.TimeInterval;
                return;
            }
                        
            // The scan relies on Keys coming out in the ascending order the entries were added; at
            // most one adjacent pair can straddle tc.
            var keys = list2.Keys.ToList();
            for (int i = 0; i < keys.Count - 1; i++)
            {
                if (tc > keys[i] && tc < keys[i + 1])
                {
                    // Ties go to the lower key: tc 22.5, between 15 and 30, gives 3 intervals of
                    // 5, while 25 gives 6 intervals of 5.
                    if (tc <= (keys[i] + keys[i + 1]) / 2)
                    {
                        intervalCount = list2[keys[i]].TimeIntervalCount;
                        intervalTime = list2[keys[i]].TimeInterval;
                    }
                    else
                    {
                        intervalCount = list2[keys[i + 1]].TimeIntervalCount;
                        intervalTime = list2[keys[i + 1]].TimeInterval;
                    }
                }
            }
        }

        private struct TimeIntervalHint
        {
            public TimeIntervalHint(double totalTime, int timeIntervalCount)
            {
                TotalTime = totalTime;
                TimeIntervalCount = timeIntervalCount;
            }

            public double TotalTime { get; }

            /// <summary>
            /// Total time divided by the count; e.g. 360 / 72 = 5.
            /// </summary>
            public double TimeInterval => TotalTime / TimeIntervalCount;

            public int TimeIntervalCount { get; }            
        }
    }
}
