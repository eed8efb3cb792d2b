/*
 * Enumerates the kinds of segment a cut-section profile can be split into.
 */
namespace DALSARIO.EW3D.EWReport.CutSection
{
    public enum SegmentType
    {
        None,
        Slope,
        Berm,
        SmallSlope,
        Platform,

        /// <summary>
        /// 人工边坡以后的地面
        /// </summary>
        Terrain
    }
}
