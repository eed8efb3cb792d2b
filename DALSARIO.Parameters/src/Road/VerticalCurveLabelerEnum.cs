/*
 * Vertical curve label items, numbered from VIPNo (0) to DesignSpeed (9). Each Description gives a
 * short text, such as ΔG for DeltaGrade and Speed for DesignSpeed.
 */
using System.ComponentModel;


namespace DALSARIO.Parameters.Road
{
    public enum VerticalCurveLabelerEnum
    {
        [Description("VIP. No.")]VIPNo =0,
        [Description("VIP. CH.")]VIPCH,
        [Description("VIP. Elev.")]VIPElev,
        [Description("Grade In")]GradeIn,
        [Description("Grade Out")]GradeOut,
        [Description("ΔG")]DeltaGrade,
        [Description("VCL")]VCL,
        [Description("MO")]MO,
        [Description("K")]K,
        [Description("Speed")]DesignSpeed,
    }


}
