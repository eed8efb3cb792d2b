/*
 * Writes the elevation labels for the left axis of the profile grid, with an optional "Ground
 * Level" heading above them. Each label is placed at its elevation's height above the datum,
 * scaled vertically and offset by _y, so it matches the grid rows drawn with the same vertical
 * scale. Each text is created against its own vdBlock, which is disposed when enumeration moves
 * past that yield.
 */
using System.Collections.Generic;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.Parameters.Road;
using VectorDraw.Professional.Constants;
using DALSARIO.VectorDrawUtilities;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public class GroundLevelIndicatorDrawer : RendererBase
    {
        private readonly double _y;
        private readonly bool _includeHeader;

        public GroundLevelIndicatorDrawer(double y, bool includeHeader)
        {
            _y = y;
            _includeHeader = includeHeader;
        }

        double BottomElevation { get => new ElevationHelper().BottomElevation(Settings, Road); }
        double TopElevation { get => new ElevationHelper().TopElevation(Road); }

        public override IEnumerable<vdFigure> Draw()
        {
            var gridTxtLayer = GetLayer(TextLayerEnum.GridTxt);
            var gridTxtLyr = Doc.Layers.FindName(gridTxtLayer.Name);
            // The layer text height is divided by 1000 and multiplied by the vertical scale to
            // give the drawing height.
            var height = Layers.GetTextLayer(TextLayerEnum.GridTxt).TextHeight * Settings.VerticalScale / 1000;
            var gridTxtSty = Doc.TextStyles.FindName(gridTxtLayer.Name);

            if (_includeHeader)
            {
                using (var blk = new vdBlock())
                {
                    // The heading sits one elevation unit above the top elevation and is
                    // right-justified at x = 0.
                    yield return DrawHelper.AddText(Doc, blk, 0, (TopElevation - Datum + 1) * Settings.VerticalScale + _y,
                    "Ground Level", gridTxtLyr, gridTxtSty, height, VdConstHorJust.VdTextHorRight, VdConstVerJust.VdTextVerCen);
                }
            }

            // YInterval must be positive for this loop to end. For example, bottom 95, top 130 and
            // interval 10 give labels 95, 105, 115 and 125, and 130 itself is excluded. "N0"
            // rounds each label to a whole number.
            for (double h = BottomElevation; h < TopElevation; h += Settings.YInterval)
            {
                var currHeight = (h - Datum) * Settings.VerticalScale + _y;

                using (var blk = new vdBlock())
                {
                    yield return DrawHelper.AddText(Doc, blk, 0, currHeight, h.ToString("N0"),
                    gridTxtLyr, gridTxtSty, height, VdConstHorJust.VdTextHorRight, VdConstVerJust.VdTextVerTop);
                }
            }
        }
    }
}
