/*
 * Holds the drawing scale and the area-legend switch for a paper layout.
 */
namespace DALSARIO.EW3D.EWReport.View.CutSectionView2
{
    using DALSARIO.Geometry;

    public class PaperSettingInfo
    {
        public PointD Scale { get; set; }

        public bool ShowAreaLegend { get; set; }
    }
}
