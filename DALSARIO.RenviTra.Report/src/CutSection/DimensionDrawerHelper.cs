/*
 * Helpers for cut-section dimensioning: CreateDim draws a horizontal aligned dimension between two
 * X values at height y, and CreateLine draws a vertical line on the Dimension layer.
 */
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWReport;
using DALSARIO.EW3D.EWReport.View.CutSectionView2;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.Entity;

namespace DALSARIO.RenviTra.Report.CutSection
{
    internal static class DimensionDrawerHelper
    {
        public static VGeometry CreateDim(double xFrom, double xTo, double y, CutSectionViewBare canvas)
        {
            var line = new LineD(xFrom, y, xTo, y);

            // Divides the length by 1000 and shows three decimals with "m", using the current
            // culture's separators; a span from 0 to 2500 reads 2.500m.
            var text = (line.Length / 1000.0).ToString("N3") + "m";
            var dim = canvas.CreateDimAligned(line, text, TextLayerEnum.Dimension);

            return dim;
        }

        public static VGeometry CreateLine(double x, double yTop, double yBottom, CutSectionViewBare canvas)
        {
            var line = new LineD(new PointD(x, yTop), new PointD(x, yBottom));
            return canvas.CreateLine(line, LineLayerEnum.Dimension);
        }
    }
}
