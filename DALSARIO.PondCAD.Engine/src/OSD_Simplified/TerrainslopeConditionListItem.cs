/*
 * Pairs a region string with a TerrainSlopeCondition list so a table travels under a name.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class TerrainslopeConditionListItem
    {
        public TerrainslopeConditionListItem(string region, List<TerrainSlopeCondition> list)
        {
            Region = region;
            // The reference is stored as given, so later edits to that list show through List.
            List = list;
        }
        public string Region { get; set; }
        public List<TerrainSlopeCondition> List { get; set; }
    }
}
