/*
 * String marker constants that name the cut-section group and the cut, fill and topsoil area info
 * items.
 */
namespace DALSARIO.EW3D.EWReport.View.CutSectionView2
{
    public static class Markers
    {
        public const string CutSection = "CutSections";

        public const string CutAreaInfo = "CutAreaInfo";
        public const string FillAreaInfo = "FillAreaInfo";
        public const string TopSoilAreaInfo = "TopSoilAreaInfo";
    }
}
