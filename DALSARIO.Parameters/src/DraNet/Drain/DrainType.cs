/*
 * Lists the DraNet drain shapes. Each member's Description attribute holds its display text, which
 * can differ from the member name, such as "U-Drain" for UDrainStandard.
 */
using System;
using System.ComponentModel;

namespace DALSARIO.Parameters.DraNet.Drain
{
    public enum DrainType
    {
        [Description("Half Round")]
        HalfRound,
        [Description("Box")]
        Box,
        [Description("V-Shape")]
        VShape,
        [Description("Block")]
        Block,
        [Description("Pipe Culvert")]
        PipeCulvert,
        [Description("Box Culvert")]
        BoxCulvert,
        [Description("Trapezoid")]
        Trapezoid,
        [Description("U-Drain")]
        UDrainStandard,
        [Description("U-Drain-DWF")]
        UDrainDWF,
        [Description("SU Drain")]
        SUDrain
    }
}
