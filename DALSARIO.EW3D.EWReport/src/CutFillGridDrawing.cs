/*
 * Renders a cut/fill grid into a VectorDraw document: grid lines go on the construction-line
 * layer, and each nonzero value becomes a text label on the cut layer when negative or the fill
 * layer when positive. Layer names, pen colours, visibility and text heights come from the
 * settings dictionary, which must hold an entry for all three layers in the layers array, or
 * lookups throw. DrawGrid creates missing layers, while DrawValue only looks layers up by name and
 * relies on them already existing. Clear removes earlier entities from those same layers so a
 * redraw does not stack duplicates.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.VectorDrawUtilities.Entity;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.EW3D.EWReport
{
    public class CutFillGridDrawing : GridDrawing
    {
        private readonly Dictionary<CutFillContourLayers, DetailCutFillContour> drawingSettings;

        public CutFillGridDrawing(Dictionary<CutFillContourLayers, DetailCutFillContour> drawingSettings)
        {
            this.drawingSettings = drawingSettings;
        }

        readonly CutFillContourLayers[] layers =
        {
            CutFillContourLayers.ConstructionLine,
            CutFillContourLayers.FillSquareContour,
            CutFillContourLayers.CutSquareContour
        };

        public override void Clear()
        {
            // Without a document there is nothing to remove; the other members assume SetDocument
            // has already been called.
            if (Document == null)
            {
                return;
            }

            foreach (var item in this.layers)
            {
                var layerName = this.drawingSettings[item].Name;
                EntityHelper.RemoveEntitiesOnLayer(Document, layerName);
            }
        }

        // 格网线
        public override void DrawGrid(List<LineD> grid)
        {
            AddLayers();
            var targetLayer = Document.Layers.FindName(this.drawingSettings[CutFillContourLayers.ConstructionLine].Name);

            foreach (var item in grid)
            {
                var line = EntityHelper.GetEntity<vdLine>(Document);
                line.StartPoint = GeometryConvert.ToGPoint(item.StartPoint);
                line.EndPoint = GeometryConvert.ToGPoint(item.EndPoint);
                line.Layer = targetLayer;
                Document.Model.Entities.AddItem(line);
            }
        }

        // 格网值
        public override void DrawValue(PointD point, double value)
        {
            DetailCutFillContour setting = null;

            // Zero is neither cut nor fill and gets no label; labels are rounded to two decimals,
            // e.g. -0.4567 becomes -0.46.
            if (value < 0)
            {
                setting = this.drawingSettings[CutFillContourLayers.CutSquareContour];
            }
            else if (value > 0)
            {
                setting = this.drawingSettings[CutFillContourLayers.FillSquareContour];
            }
            else
            {
                return;
            }

            var text = EntityHelper.GetEntity<vdText>(Document);
            text.InsertionPoint = GeometryConvert.ToGPoint(point);
            text.TextString = System.Math.Round(value, 2).ToString();
            text.VerJustify = VectorDraw.Professional.Constants.VdConstVerJust.VdTextVerCen;
            text.HorJustify = VectorDraw.Professional.Constants.VdConstHorJust.VdTextHorLeft;
            text.Layer = Document.Layers.FindName(setting.Name);
            text.Height = setting.TextHeight;
            Document.Model.Entities.AddItem(text);
        }

        private void AddLayers()
        {
            foreach (var item in this.layers)
            {
                DetailCutFillContour setting = this.drawingSettings[item];
                // Layers already in the document are reused as they are, keeping their own colour
                // and visibility rather than the settings.
                if (Document.Layers.FindName(setting.Name) == null)
                {
                    var layer = Document.Layers.Add(setting.Name);
                    layer.PenColor = new vdColor(setting.PenSystemColor);
                    layer.On = setting.IsVisible;
                }
            }
        }
    }
}
