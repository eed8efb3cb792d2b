/*
 * Names the six columns of a key-plan summary table; each member's Description attribute holds its
 * heading text, with units where the heading gives them.
 */
using System.ComponentModel;

namespace DALSARIO.LoopWin.Data.Parameters.Detailing
{
    public enum KeyPlanSummaryTableEnum
    {
        [Description("Node Mark")]
        Mark,
        [Description("Elevation (m)")]
        IL,
        [Description("Base Demand, LPS")]
        BaseDemand,
        [Description("Demand, LPS")]
        Demand,
        [Description("HGL, m")]
        Head,
        [Description("Pressure, m")]
        Pressure,
    }
}
