/*
 * Equation used for orifice partial flow: the orifice equation (0) or the weir equation (1).
 */
using System.ComponentModel;

namespace DALSARIO.Parameters.PondCAD
{
    public enum OrificePartialFlowMethod
    {
        [Description("Orifice equation")]
        OrificeFlowEquation,
        [Description("Weir equation")]
        WeirEquation
    }
}
