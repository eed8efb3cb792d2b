/*
 * Describes how a storm duration splits into equal time steps. It finds the split for any duration
 * by snapping it to the nearest duration in a hint dictionary.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2
{
    public struct TimeIntervalHint
    {
        public TimeIntervalHint(double totalTime, int timeIntervalCount)
            : this()
        {
            TotalTime = totalTime;
            TimeIntervalCount = timeIntervalCount;
        }

        public double TotalTime { get; private set; }
        /// <summary>
        /// Example: 1440 over 24 intervals gives 60; a default instance with a count of zero gives
        /// NaN.
        /// </summary>
        public double TimeInterval { get { return TotalTime / TimeIntervalCount; } }
        public int TimeIntervalCount { get; private set; }
    }

    public static class ValuePredictorHelper
    {
        public static void SuggestTimeInterval(this IDictionary<double, TimeIntervalHint> list2, double tc,
            out int intervalCount, out double intervalTime)
        {
            intervalCount = 0;
            intervalTime = 0;

            if (double.IsNaN(tc)) return;

            if (list2.ContainsKey(tc))
            {
                var hint = list2[tc];
                intervalCount = hint.TimeIntervalCount;
                intervalTime = hint.TimeInterval;
                return;
            }
            // Between two neighbouring keys the nearer one wins, with ties going to the lower key.
            // With keys 60 and 180, tc 120 picks 60 (12 intervals of 5) and tc 121 picks 180 (12
            // intervals of 15). Durations below the first key or above the last leave both outputs
            // at zero.
            var keyList = list2.Keys.ToList();
            for (int i = 0; i < keyList.Count - 1; i++)
            {
                if (tc > keyList[i] && tc < keyList[i + 1])
                {
                    if (tc <= (keyList[i] + keyList[i + 1]) / 2)
                    {
                        intervalCount = list2[keyList[i]].TimeIntervalCount;
                        intervalTime = list2[keyList[i]].TimeInterval;
                    }
                    else
                    {
                        intervalCount = list2[keyList[i + 1]].TimeIntervalCount;
                        intervalTime = list2[keyList[i + 1]].TimeInterval;
                    }
                }
            }
        }
    }
}
