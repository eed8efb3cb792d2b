/*
 * Lists the columns of the key plan summary table, each member carrying its display header in a
 * Description attribute; headers with units give them, such as metres for levels, depth, diameter
 * and length.
 */
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using System.ComponentModel;

namespace DALSARIO.SewNet.Data.Parameters.Detailing
{
    public enum KeyPlanSummaryTableEnum
    {
        [Description("Sewer Mark")]
        Mark,
        [Description("Up Manhole")]
        UpManhole,
        [Description("Down Manhole")]
        DownManhole,
        [Description("Ground Level at End, m")]
        GroundLevelEnd,
        [Description("Start Invert Level, m")]
        StartIL,
        [Description("End Invert Level, m")]
        EndIL,
        [Description("End Manhole depth, m")]
        EndManholeDepth,
        [Description("Diameter, m")]
        Diameter,
        /// <summary>
        /// Gradient is the only numeric column whose header has no unit.
        /// </summary>
        [Description("Gradient")]
        Gradient,
        [Description("Length, m")]
        Length,
    }
}
