/*
 * Pairs a sorted map from integer keys to lists of EWData.EffectivePlatform with a list of the
 * separate Entities.EffectivePlatform type, and stores both references as passed in.
 */
using System.Collections.Generic;

namespace DALSARIO.EW3D.Data.Result
{
    public class EffPlatformContainer
    {
        public SortedDictionary<int,List<EWData.EffectivePlatform>> PlatformMap { get; }
        public List<Entities.EffectivePlatform> OrphanedList { get; }

        public EffPlatformContainer(List<Entities.EffectivePlatform> orphanedList, SortedDictionary<int,List<EWData.EffectivePlatform>> platformMap)
        {
            this.OrphanedList = orphanedList;
            this.PlatformMap = platformMap;
        }
    }
}
