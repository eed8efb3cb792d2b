/*
 * Road colour layer indices, each given an explicit value. Values 0 to 16 run without gaps, and
 * HorzRoad keeps value 5 although it is marked Obsolete.
 */
using System;

namespace DALSARIO.Parameters.Road
{
    public enum ColorLayerEnum 
    {
        Selection = 0,
        SurveyorPoint = 1,
        HorzPoint = 2,
        HorzLine = 3,
        HorzCurve = 4,
        [Obsolete] HorzRoad = 5,
        VertPoint = 6,
        VertLine = 7,
        VertCurve = 8,
        VertRoad = 9,
        CutSection = 10,
        Chainage = 11,
        RWInput = 12,VertChainage = 13,VertScale =14,
        HorzSlope = 15,
        Boundary = 16,
        /// <summary>
        /// The RW layers restart at 64, leaving 17 to 63 unassigned. Platform and Junction follow
        /// at 70 and 71.
        /// </summary>
        RWCarriageway = 64,
        RWMedian = 65,
        RWShoulder = 66,
        RWMisc = 67,
        RWDrainReserve = 68,
        RWFillVerge = 69,
        Platform = 70,
        Junction = 71
    }
}
