/*
 * Weir types to choose from; each Description holds the spaced display name, e.g. "V Notch Weir".
 */
using System.ComponentModel;

namespace DALSARIO.PondCAD.Engine
{
    public enum WeirOption
    {
        [Description("Broad Crested Weir")]
        BroadCrestedWeir,
        [Description("Sharp Crested Weir")]
        SharpCrestedWeir,
        [Description("V Notch Weir")]
        VNotchWeir,
        [Description("Proportional Weir")]
        ProportionalWeir
    }
}
