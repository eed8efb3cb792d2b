/*
 * Groups per-ARI rows of maximum water level info, keyed by the float ARI in ascending order;
 * DesignResult holds one as MaxWLTable.
 */
using System.Collections.Generic;
namespace DALSARIO.PondCAD.Data.Entities.RoutingData
{
    public class MaxWaterLevelTable
    {
        /// <summary>
        /// Actual Max water level
        /// </summary>
        public SortedDictionary<float, /*ARI*/ MaxWaterLevelInfoRowEntry> Info { get; }
        public MaxWaterLevelTable()
        {
            Info = new SortedDictionary<float, MaxWaterLevelInfoRowEntry>();
        }
    }
}
