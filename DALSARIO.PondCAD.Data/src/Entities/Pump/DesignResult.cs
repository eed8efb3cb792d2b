using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.PondCAD.Data.Entities.RoutingData;
namespace DALSARIO.PondCAD.Data.Entities.Pump
{
    /// <summary>
    /// Routing outcome of a design run, grouped by ARI and then by storm duration.
    /// </summary>
    public class DesignResult
    {
        /// <summary>
        /// outer- routing scenario repetition
        /// middle- storm duration repetition
        /// </summary>
        public List<SingleARIRoutingRowEntry> RoutingTable { get; }
        public SortedDictionary<double, PumpStorageDischargeResult> StageStorageResult { get; }
        /// <summary>
        /// Min and Max throw on an empty sequence, so an ARI or duration with no match makes these
        /// throw.
        /// </summary>
        public double MinWL => CriticalRoutingResult.Min(rr => rr.WL);
        public double MaxWL => CriticalRoutingResult.Max(rr => rr.WL);
        /// <summary>
        /// Throws a NullReferenceException while CriticalRoutingMetaData is unset.
        /// </summary>
        public List<RoutingRowEntry> CriticalRoutingResult => RoutingResult(CriticalRoutingMetaData.ARI, CriticalRoutingMetaData.StormDuration);
        /// <summary>
        /// Return the min max water level by ari and storm duration
        /// </summary>
        /// <param name="ari"></param>
        /// <param name="stormDuration"></param>
        /// <returns></returns>
        public Tuple<double, double> MinMaxWL(float ari, double stormDuration)
        {
            var results = RoutingResult(ari, stormDuration);
            return new Tuple<double, double>(results.Min(rr => rr.WL), results.Max(rr => rr.WL));
        }
        /// <summary>
        /// Return a single routing result
        /// </summary>
        /// <param name="ari"></param>
        /// <param name="stormDuration"></param>
        /// <returns></returns>
        public List<RoutingRowEntry> RoutingResult(float ari, double stormDuration)
        {
            // SingleOrDefault throws when two entries share this ARI; the key is a float compared
            // exactly.
            var routing = RoutingTable.SingleOrDefault(rt => rt.ARI == ari);
            if(routing == null)
            {
                return new List<RoutingRowEntry>();
            }
            // Storm durations are also matched by exact equality.
            var routingSD = routing.RoutingTable.SingleOrDefault(rt => rt.StormDuration == stormDuration);
            if(routingSD == null)
            {
                return new List<RoutingRowEntry>();
            }
            return routingSD.SingleRoutingEventResult;
        }
        /// <summary>
        /// The first Tuple show if the data exist, the second item is storm duration, the third is max. Q
        /// </summary>
        /// <param name="ari"></param>
        /// <returns></returns>
        public Tuple<bool, double, double> GetMaxQ(float ari)
        {
            var routing = RoutingTable.SingleOrDefault(rt => rt.ARI == ari);
            if(routing == null)
            {
                return new Tuple<bool, double, double>(false, 0, 0);
            }
            double duration = 0;
            double maxQ = double.NegativeInfinity;
            foreach (var rt in routing.RoutingTable)
            {
                // Throws if any duration in this ARI has no time steps.
                var max = rt.SingleRoutingEventResult.Max(res => res.Q2);
                if (max > maxQ)
                {
                    duration = rt.StormDuration;
                    maxQ = max;
                }
            }
            // An ARI with no durations still returns true with duration 0 and negative infinity.
            return new Tuple<bool, double, double>(true, duration, maxQ);
        }
        public MostCriticalRoutingEntry CriticalRoutingMetaData { get; set; }
        public MaxWaterLevelTable MaxWLTable { get; set; }
        public DesignResult()
        {
            RoutingTable = new List<SingleARIRoutingRowEntry>();
            StageStorageResult = new SortedDictionary<double, PumpStorageDischargeResult>();
        }
    }
}
