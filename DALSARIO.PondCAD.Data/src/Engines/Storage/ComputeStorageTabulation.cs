/*
 * Builds a stage–storage table over the same stepping as the discharge tables: from MinIL upward
 * in DeltaIL steps while below PumpedWaterLevel, then PumpedWaterLevel itself. Each row receives
 * the storage volume at its stage.
 */
using DALSARIO.PondCAD.Data.Entities.RoutingData;
using DALSARIO.PondCAD.Data.Entities.Storage;
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Data.Engines.Storage
{
    public class ComputeStorageTabulation
    {
        public StorageBase Storages { get; }
        public ILParam ILParams { get; }

        public ComputeStorageTabulation(StorageBase storages, ILParam param)
        {
            Storages = storages;
            ILParams = param;
        }

        /// <summary>
        /// A row is created the first time a stage appears and reused afterwards, so repeated calls
        /// for one stage append volumes in call order.
        /// </summary>
        private void StageStorageCompute(Dictionary<double, StageStorageRowEntry> res, double currIL)
        {
            if (!res.ContainsKey(currIL))
            {
                res.Add(currIL, new StageStorageRowEntry(currIL));
            }
            

            res[currIL].Volumes.Add(Storages.Volume(currIL));

        }

        public Dictionary<double, StageStorageRowEntry> Compute()
        {
            var res = new Dictionary<double, StageStorageRowEntry>();

            for(var currIL = ILParams.MinIL; currIL < ILParams.PumpedWaterLevel; currIL += ILParams.DeltaIL)
            {
                StageStorageCompute(res, currIL);
            }
            StageStorageCompute(res, ILParams.PumpedWaterLevel);

            return res;
        }
    }
}
