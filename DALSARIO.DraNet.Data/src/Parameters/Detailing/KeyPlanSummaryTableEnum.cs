/*
 * Lists the columns of the key plan summary table. Each value's Description attribute gives the
 * header text, with levels, depth and length in metres.
 */
namespace DALSARIO.DraNet.Data.Parameters.Detailing
{
    public enum KeyPlanSummaryTableEnum
    {
        [System.ComponentModel.Description("Drain Mark")]
        Mark,
        [System.ComponentModel.Description("Up Sump")]
        UpSump,
        [System.ComponentModel.Description("Down Sump")]
        DownSump,
        [System.ComponentModel.Description("End Sump Ground Level, m")]
        EndSumpGroundLevel,
        [System.ComponentModel.Description("Start Drain Invert Level, m")]
        StartIL,
        [System.ComponentModel.Description("End Drain Invert Level, m")]
        EndIL,
        [System.ComponentModel.Description("End Sump Depth, m")]
        EndSumpDepth,
        [System.ComponentModel.Description("Drain Type")]
        DrainType,
        /// <summary>
        /// The header presents the gradient in 1/x form.
        /// </summary>
        [System.ComponentModel.Description("Gradient (1/x)")]
        Gradient,
        [System.ComponentModel.Description("Length, m")]
        Length,
    }
}
