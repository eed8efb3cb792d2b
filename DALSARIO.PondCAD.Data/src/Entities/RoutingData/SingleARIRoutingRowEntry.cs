/*
 * Groups the routing runs of each storm duration for one ARI. DesignResult finds an entry by exact
 * float equality on ARI and then by StormDuration.
 */
using System.Collections.Generic;
namespace DALSARIO.PondCAD.Data.Entities.RoutingData
{
    public class SingleARIRoutingRowEntry
    {
        /// <summary>
        /// The assigned ARI
        /// </summary>
        public float ARI { get; set; }

        public List<StormDurationRoutingRowEntry> RoutingTable { get; }
        public SingleARIRoutingRowEntry(float ari)
        {
            ARI = ari;
            RoutingTable = new List<StormDurationRoutingRowEntry>();
        }
    }
}
