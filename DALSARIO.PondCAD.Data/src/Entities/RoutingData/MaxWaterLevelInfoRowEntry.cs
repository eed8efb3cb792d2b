/*
 * Keeps maximum-water-level cells keyed by storm duration, in ascending key order, and finds the
 * duration whose cell has the highest level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace DALSARIO.PondCAD.Data.Entities.RoutingData
{
    public class MaxWaterLevelInfoRowEntry
    {
        public SortedDictionary<double, MaxWaterLevelInfoCell> Info { get; }

        public MaxWaterLevelInfoRowEntry()
        {
            Info = new SortedDictionary<double, MaxWaterLevelInfoCell>();
        }

        public double MostCriticalStormDuration()
        {
            var currWL = double.MinValue;
            double stormDuration = 0;
            foreach (var kv in Info)
            {
                // Strict greater-than keeps the shortest duration on ties, so levels {1: 2.0, 2:
                // 2.5, 3: 2.5} return 2. An empty Info returns 0.
                if (kv.Value.MaxWaterLevel > currWL)
                {
                    currWL = Math.Max(kv.Value.MaxWaterLevel, currWL);
                    stormDuration = kv.Key;
                }
            }
            return stormDuration;
        }
    }
}
