/*
 * Draws the legend table: one row per label in the label order, stacked downward from the datum.
 * Each row has the label text, a sample line for path, earthworks and ground rows, and a rule
 * reaching the bounding box's right edge. The text column is as wide as the widest label, rescaled
 * by VerticalScale / HorizontalScale, and the sample column is five text heights wide, both placed
 * to the left of context.Left. The lowest Y of everything drawn is stored in context.TableBottom,
 * which the section information drawer reads to place its text.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.Constants;
using DALSARIO.VectorDrawUtilities.Entity;
using SizeF = System.Drawing.SizeF;

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers
{
    public class DefaultTableDrawer : ICutSectionDrawer<DrawingContext>
    {
        /// <summary>
        /// Measures every label's text at the given height and style and returns the widest
        /// bounding box width, or -1 when there are no labels.
        /// </summary>
        private double ComputeHorizontalTextSize(double textHeight, string styleName, CutSectionViewBare canvas)
        {
            var maxHorizontalSize = -1.0;
            foreach (var cutSectionLabel in canvas.DetailLayers.CutSectionLabelOrder)
            {
                var vText = canvas.VDraw.CreateText(canvas.CutSectionLabelText[cutSectionLabel], PointD.Empty, textHeight);
                vText.Me.Style = canvas.VDraw.Doc.TextStyles.FindName(styleName);
                var realwidth = vText.BoundingBox.Width;
                maxHorizontalSize = System.Math.Max(maxHorizontalSize, realwidth);
            }

            return maxHorizontalSize;
        }

        public IEnumerable<VectorDrawUtilities.Entity.VGeometry> Draw(DrawingContext context)
        {
            #region Fields

            var canvas = context.Canvas;
            var left = context.Left;
            var x = context.BoundingBox.Right;
            var bottomAltitude = context.Datum;
            var cutSectionLabels = context.DetailLayers.CutSectionLabelOrder;
            var tableHelper = context.Labeler;
            #endregion

            var cutSectionEntities = new List<VectorDrawUtilities.Entity.VGeometry>();

            var letterSizeTextHeight = canvas.TextLayers[TextLayerEnum.LegendText].TextHeight;

            // Example: the widest text is 2000, VerticalScale is 1 and HorizontalScale is 2,
            // giving a column width of 1000.
            var maxHorizontalSizeAll = ComputeHorizontalTextSize(letterSizeTextHeight, TextLayerEnum.LegendText.ToString(), canvas) * context.VerticalScale / context.HorizontalScale;
            var maxVerticalSizeAll = 5 * canvas.TextLayers[TextLayerEnum.LegendText].TextHeight;
            var gapBox = maxHorizontalSizeAll + maxVerticalSizeAll;
            // The columns end exactly at context.Left. Example: left 0, text width 3000, sample
            // width 1250 give xStart -4250, xText -1250 and xEnd 0.
            var xStart = left - gapBox;
            var xText = xStart + maxHorizontalSizeAll;
            var xEnd = xText + maxVerticalSizeAll;
            var vertical = bottomAltitude;

            // Start Drawing by ordering
            for (var i = 0; i < cutSectionLabels.Count; i++)
            {
                var sLayer = cutSectionLabels[i];
                var contentWeNeed = canvas.CutSectionLabelText[sLayer];
                //Get current Height
                var currHeight = tableHelper.GetRowHeight(sLayer);

                // The row height is subtracted before drawing, so vertical is the row's bottom and
                // the first row sits one row height below the datum.
                vertical -= currHeight;

                switch (sLayer)
                {
                    case CutSectionLabel.IlPath:
                        // Sample lines sit half a legend text height above the row bottom, across
                        // the sample column.
                        var hliPath = vertical + 0.5 * canvas.TextLayers[TextLayerEnum.LegendText].TextHeight;
                        var liPathSample = canvas.CreateLine(xText, hliPath, xEnd, hliPath, LineLayerEnum.LiPath);
                        cutSectionEntities.Add(liPathSample);
                        break;
                    case CutSectionLabel.HaulPath:
                        var hhaulPath = vertical + 0.5 * canvas.TextLayers[TextLayerEnum.LegendText].TextHeight;
                        var haulPathSample = canvas.CreateLine(xText, hhaulPath, xEnd, hhaulPath, LineLayerEnum.HaulPath);
                        cutSectionEntities.Add(haulPathSample);
                        break;
                    case CutSectionLabel.Earthworks:
                        var hearthworks = vertical + 0.5 * canvas.TextLayers[TextLayerEnum.LegendText].TextHeight;
                        var earthWorksSample = canvas.CreateLine(xText, hearthworks, xEnd, hearthworks, LineLayerEnum.EarthworksOutline);
                        cutSectionEntities.Add(earthWorksSample);
                        break;
                    case CutSectionLabel.Ogl:
                        var hogl = vertical + 0.5 * canvas.TextLayers[TextLayerEnum.LegendText].TextHeight;
                        var oglSample = canvas.CreateLine(xText, hogl, xEnd, hogl, LineLayerEnum.Ogl);
                        cutSectionEntities.Add(oglSample);
                        break;
                    // None, and any label without a case above, gets text and a rule but no sample
                    // line.
                    case CutSectionLabel.None:
                        break;
                }

                // Label text starts at the table's left edge on the row bottom; the rule runs from
                // there to the bounding box's right edge.
                var text = canvas.CreateText(xStart, vertical, contentWeNeed, TextLayerEnum.LegendText);
                var line = canvas.CreateLine(xStart, vertical, x, vertical, LineLayerEnum.LegendBox);
                cutSectionEntities.Add(text);
                cutSectionEntities.Add(line);
            }

            // The bottom is computed from every entity created in this call, so it must run before
            // anything that reads TableBottom.
            context.TableBottom = cutSectionEntities.GetRectBound(false).Bottom;

            return cutSectionEntities;
        }
    }
}
