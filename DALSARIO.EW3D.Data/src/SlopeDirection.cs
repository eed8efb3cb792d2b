/*
 * Slope direction with a Description on each member; None, the default, stands for no slope.
 */
using System.ComponentModel;

namespace DALSARIO.EW3D.Data
{
    public enum SlopeDirection
    {
        [Description("No slope")]
        None,

        [Description("Slope In")]
        In,

        [Description("Slope Out")]
        Out
    }
}
