/*
 * Builds the legend for a section's cut, fill and top soil areas at the right edge of the bounding
 * box: a small swatch rectangle on each hatch layer with a text label beside it. Cut and fill come
 * from the context, or from summing every section's totals when the context value is NaN. Each
 * value is divided by 1,000,000 and shown with two decimals followed by m². Each swatch carries
 * its text entity and a LegendInfo in its extended properties. The showLegend flag hides swatch
 * and text but both are still returned.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.Entity;

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers
{
    /// <summary>
    /// Pairs the section name with the full formatted label text stored on a swatch.
    /// </summary>
    public class LegendInfo
    {
        public string CutSectionName { get; }
        public string CutFillArea { get; }

        public LegendInfo(string name, string area)
        {
            CutSectionName = name;
            CutFillArea = area;
        }
    }

    public class DefaultCutFillAreaDrawer : ICutSectionDrawer<DrawingContext>
    {
        /// <summary>
        /// Set once per instance and applied to every legend entry it draws.
        /// </summary>
        private readonly bool _showLegend;

        public DefaultCutFillAreaDrawer(bool showLegend)
        {
            _showLegend = showLegend;
        }

        public IEnumerable<VGeometry> Draw(DrawingContext context)
        {
            var canvas = context.Canvas;
            var platformTerrainSections = context.PlatformTerrainSections;
            var top = context.Top;
            var x = context.BoundingBox.Right;
            var sumCutArea = context.CutArea;
            var sumFillArea = context.FillArea;

            var geometries = new List<VGeometry>();

            var cutTextField = canvas.TextLayers[TextLayerEnum.CutFillArea];

            var cutTextHeight = cutTextField.TextHeight;
            // Swatches are 1.5 text heights wide; a text height of 200 gives 300.
            var length = 1.5 * cutTextHeight;

            var rectCut = canvas.CreateRect(new PointD(x, top - cutTextHeight),
                length, cutTextHeight, 0,
                SolidLayerEnum.LocalHatchFill1);

            // For example, a summed cut area of 2,345,678 gives "Cut Area=2.35m²".
            CreateLegends(rectCut, "Cut Area=" +
                                   ((double.IsNaN(sumCutArea)
                                       ? platformTerrainSections.Sum(pl => pl.TotalCutArea())
                                       : sumCutArea) / 1000000).ToString("0.00") + "m\u00b2",
                TextLayerEnum.CutFillArea, "CutAreaInfo", context.CutSectionName, canvas, geometries);

            // Each swatch sits 1.5 text heights below the previous one's centre: fill below cut,
            // top soil below fill.
            var fillPosition = (PointD)rectCut.Center - new PointD(0, 1.5 * cutTextHeight);
            var rectFill = canvas.CreateRect(fillPosition,
                length, cutTextHeight, 0,
                SolidLayerEnum.LocalHatchFill2);

            CreateLegends(rectFill, "Fill Area=" +
                                    ((double.IsNaN(sumFillArea)
                                        ? platformTerrainSections.Sum(pl => pl.TotalFillArea())
                                        : sumFillArea) / 1000000).ToString("0.00") + "m\u00b2",
                TextLayerEnum.FillAreaLabel, "FillAreaInfo", context.CutSectionName, canvas, geometries);

            // The top soil swatch is always created, but it only joins the returned geometry when
            // the TopSoilArea label is enabled.
            var rectTopsoil = canvas.CreateRect(fillPosition - new PointD(0, 1.5 * cutTextHeight),
                length, cutTextHeight, 0,
                SolidLayerEnum.TopSoil);

            var sumTopSoilArea = context.TopSoilArea;

            if (context.CutSectionLabelOrder.Contains(CutSectionLabel.TopSoilArea))
            {
                // Unlike cut and fill, a NaN top soil area has no fallback and would print as NaN.
                CreateLegends(rectTopsoil, "Top Soil Area=" + (sumTopSoilArea / 1000000).ToString("0.00") + "m\u00b2",
                    TextLayerEnum.TopSoilArea, "TopSoilAreaInfo", context.CutSectionName, canvas, geometries);
            }

            return geometries;
        }

        private void CreateLegends(VRectangle rectCut, string areaOfCutLabel,
            TextLayerEnum textEnum, string cutAreaInfo, string contextCutSectionName, CutSectionViewBare canvas, List<VGeometry> geometries)
        {
            // The label is placed 1000 units right of the swatch's centre plus its width, at the
            // swatch's centre height.
            var legend = canvas.CreateText(rectCut.Center.X + rectCut.Width + 1000, rectCut.Center.Y, areaOfCutLabel, textEnum);
            rectCut.Me.XProperties.AddItem(new VectorDraw.Professional.vdObjects.vdXProperty()
            {
                Name = "legend",
                PropValue = legend
            });

            // Stored under the given key, so the cut, fill and top soil swatches each carry their
            // own key.
            rectCut.Me.XProperties.Add(cutAreaInfo, new LegendInfo(contextCutSectionName, areaOfCutLabel));
            // Hidden entries are still added to the returned list below.
            legend.Visible = _showLegend ? VectorDraw.Professional.vdPrimaries.vdFigure.VisibilityEnum.Visible : VectorDraw.Professional.vdPrimaries.vdFigure.VisibilityEnum.Invisible;
            rectCut.Visible = _showLegend ? VectorDraw.Professional.vdPrimaries.vdFigure.VisibilityEnum.Visible : VectorDraw.Professional.vdPrimaries.vdFigure.VisibilityEnum.Invisible;
            geometries.Add(legend);
            geometries.Add(rectCut);


        }
    }
}
