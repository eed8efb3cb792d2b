/*
 * Node properties with Description display names, fixed explicitly at values 0 and 1.
 */
using System.ComponentModel;

namespace DALSARIO.LoopWin.Data.Parameters
{
    public enum NodePropertyEnum
    {
        [Description("Ground Level")]
        GroundLevel = 0,
        [Description("Water Demand")]
        WD = 1,
    }
}
