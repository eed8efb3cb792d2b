/*
 * Builds a stage–discharge table. Stages run upward from MinIL in DeltaIL steps while they are
 * below PumpedWaterLevel, and then PumpedWaterLevel itself is added. At each stage, every item in
 * Data contributes one discharge, in list order, through the subclass's StageDischargeCompute.
 */
using DALSARIO.PondCAD.Data.Entities.RoutingData;
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Data.Engines.Discharge
{
    public abstract class ComputeDischargeTabulation<T, V>
    {
        protected abstract T StageDischargeCompute(V dischargeData, double currIL);

        public List<V> Data { get; }
        public ILParam ILParams { get; }

        public ComputeDischargeTabulation(List<V> data, ILParam ilParam)
        {
            Data = data;
            ILParams = ilParam;
        }

        /// <summary>
        /// Creates the row for a stage on first use and appends to it afterwards, so each
        /// Discharges list lines up index by index with Data.
        /// </summary>
        private void StageDischargeCompute(Dictionary<double, StageDischargeRowEntry<T>> res, double currIL)
        {
            if (!res.ContainsKey(currIL))
            {
                var t = new StageDischargeRowEntry<T>();
                t.IL = currIL;
                res.Add(currIL, t);
            }

            foreach (var data in Data)
            {
                res[currIL].Discharges.Add( StageDischargeCompute(data, currIL));
            }

        }

        public Dictionary<double, StageDischargeRowEntry<T>> Compute()
        {
            var res = new Dictionary<double, StageDischargeRowEntry<T>>();

            // DeltaIL must be positive for this loop to end. Example: MinIL 10, level 11 and step
            // 0.25 give rows 10, 10.25, 10.5 and 10.75, followed by 11.
            for (var currIL = ILParams.MinIL; currIL < ILParams.PumpedWaterLevel; currIL += ILParams.DeltaIL)
            {
                StageDischargeCompute(res, currIL);
            }

            StageDischargeCompute(res, ILParams.PumpedWaterLevel);

            return res;
        }
    }
}
