/*
 * Returns a minimum K value for a vertical curve from its curve type and design speed. LookupValue
 * dispatches by curve type to one of two switch tables over speed, and at 60 the sag table also
 * depends on the design standard.
 */
using System.Collections.Generic;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Standards;

namespace DALSARIO.RenviTra.Engine.Standards.V2
{
    public class MinKLookup : IMinKLookup
    {
        private Dictionary<RoadVertCurveType, Dictionary<int, int>> lookupTable;

        public MinKLookup()
        {
            // A capacity of 2 matches the two curve types added below.
            lookupTable = new Dictionary<RoadVertCurveType, Dictionary<int, int>>(2);
            lookupTable.Add(RoadVertCurveType.Crest, new Dictionary<int, int>()
            {
                { 120,144},
                { 100,78},
                { 90,59},
                { 80,39},
                { 70,26},
                { 60,17},
                { 50,10},
                { 40,10},
                { 30,5},
                { 20,3},
            });
            lookupTable.Add(RoadVertCurveType.Sag, new Dictionary<int, int>()
            {
                { 120,144},
                { 100,78},
                { 90,59},
                { 80,39},
                { 70,26},
                { 60,17},
                { 50,13},
                { 40,9},
                { 30,6},
                { 20,3},
            });
        }

        public int LookupValue(DesignType design, int designSpeed, RoadVertCurveType type)
        {
            if (type == RoadVertCurveType.Crest)
            {
                return Lookup_Crest(design, designSpeed);
            }
            else if (type == RoadVertCurveType.Sag)
            {
                return Lookup_Sag(design, designSpeed);
            }

            // Curve types other than Crest and Sag give 0.
            return 0;
        }

        private int Lookup_Crest(DesignType design, int designSpeed)
        {
            switch (designSpeed)
            {
                case 120:
                    return 144;
                case 100:
                    return 78;
                case 90:
                    return 59;
                case 80:
                    return 39;
                case 70:
                    return 26;
                case 60:
                    return 17;
                case 50:
                    return 10;
                case 40:
                    return 10;
                case 30:
                    return 5;
                // Speeds not listed, such as 110 or 25, fall to the default and give 3.
                default:
                    return 3;
            }
        }

        private int Lookup_Sag(DesignType design, int designSpeed)
        {
            switch (designSpeed)
            {
                case 120:
                    return 63;
                case 100:
                    return 45;
                case 90:
                    return 38;
                case 80:
                    return 30;
                case 70:
                    return 23;
                case 60:
                    // At 60, the R2 standard gets 23, the same value as 70, while every other
                    // standard gets 18; design must be non-null for this case.
                    if (design.DesignStandardID == DesignStandards.R2)
                    {
                        return 23;
                    }
                    else
                    {
                        return 18;
                    }
                case 50:
                    return 13;
                case 40:
                    return 9;
                case 30:
                    return 6;
                // As in the crest table, unlisted speeds give 3.
                default:
                    return 3;
            }
        }
    }
}
