/*
 * Fields of a LoopWin draw-off label, numbered explicitly from 0 to 16. Every member except Node
 * carries an OverrideName attribute holding its heading text. Those texts include units, such as
 * LPS for flows and m for levels and pressures.
 */
namespace DALSARIO.Parameters.LoopWin
{
    public enum DrawOffLabel
    {
        Node = 0,
        [Utilities.Utils.OverrideName("Building Type")]
        BuildingType = 1,
        [Utilities.Utils.OverrideName("No. of Unit")]
        NrOfUnit =2,
        [Utilities.Utils.OverrideName("Demand/Unit")]
        DemandPerUnit = 3,
        [Utilities.Utils.OverrideName("Total Demand")]
        TotalDemand = 4,
        [Utilities.Utils.OverrideName("Peak Flow (LPS)")]
        PeakFlow =5,
        [Utilities.Utils.OverrideName("Fire Flow (LPS)")]
        FireFlow = 6,
        [Utilities.Utils.OverrideName("Ground Level (m)")]
        GroundLevel =7,
        [Utilities.Utils.OverrideName("HSL (m)")]
        HSL =8,
        [Utilities.Utils.OverrideName("HGL (Peak Flow) (m)")]
        HGLPeak = 9,
        [Utilities.Utils.OverrideName("HGL (Fire Flow) (m)")]
        HGLFire = 10,
        [Utilities.Utils.OverrideName("Residual Pressure (Peak Flow) (m)")]
        RPPeak =11,
        [Utilities.Utils.OverrideName("Residual Pressure (Fire Flow) (m)")]
        RPFire = 12,
        /// <summary>
        /// The average-flow entries take 13 to 15, after the peak and fire ones. Within them
        /// RPAverage (14) comes before HGLAverage (15), which is the opposite of peak and fire,
        /// where HGL (9, 10) precedes the residual pressures (11, 12).
        /// </summary>
        [Utilities.Utils.OverrideName("Average Flow (LPS)")]
        AverageFlow = 13, 
        [Utilities.Utils.OverrideName("Residual Pressure (Average Flow) (m)")]
        RPAverage = 14,
        [Utilities.Utils.OverrideName("HGL (Average Flow) (m)")]
        HGLAverage = 15,
        [Utilities.Utils.OverrideName("Select Offset")]
        SelectOffset = 16,
    }
}
