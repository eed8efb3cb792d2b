/*
 * Copies four road specification fields (category, design standard ID, location type and terrain
 * type) between the new model's standard values and any engine object exposing IRoadSpec, with one
 * overload for each direction.
 */
using System;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Road.Data.RoadStandards;

namespace DALSARIO.Road.Data.Compatibility
{
    public class RoadStandardsConverter
    {
        public void Convert(RoadStandardValues source, IRoadSpec target)
        {
            target.Category = source.Category;
            target.DesignStandardID = source.DesignStandardID;
            target.LocationType = source.LocationType;
            target.TerrainType = source.TerrainType;
        }

        public void Convert(IRoadSpec old, RoadStandardValues target)
        {
            target.Category = old.Category;
            target.DesignStandardID = old.DesignStandardID;
            target.LocationType = old.LocationType;
            target.TerrainType = old.TerrainType;
        }
    }
}
