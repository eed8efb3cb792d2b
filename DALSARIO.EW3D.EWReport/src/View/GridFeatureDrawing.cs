/*
 * Draws a cut/fill grid: horizontal and vertical grid lines on a grid layer, and a signed value
 * label at each grid point. Positive values go on one layer and negative values on another. Layer
 * names, colors, visibility and text height all come from the Parameter dictionary, which must
 * contain an entry for each of the three kinds before any method runs. Visibility combines the
 * caller's show flag with each layer's own IsVisible setting. Removal deletes everything that
 * references those three layers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DALSARIO.Geometry;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.VectorDrawUtilities.Entity;

using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;


namespace DALSARIO.EW3D.EWReport.View
{
    public class GridFeatureDrawing : FeatureDrawing
    {
        /// <summary>
        /// Settings keyed by layer kind: layer name, pen color, default visibility and label
        /// height. The layers field below indexes into it.
        /// </summary>
        public Dictionary<CutFillContourLayers, DetailCutFillContour> Parameter;
        private readonly CutFillContourLayers[] layers = new CutFillContourLayers[]
    {
            CutFillContourLayers.GridLayer,
            CutFillContourLayers.PositiveLayer,
            CutFillContourLayers.NegativeLayer
    };

        public GridFeatureDrawing(vdDocument document) : base(document)
        {
        }

        public Grid Grid { get; set; }

        public override string Name => FeatureDrawingNames.Grid;

        public override void ShowFeature(bool show)
        {
            // A layer is turned on only when show is true and its own IsVisible setting allows it,
            // so a layer configured as hidden stays off.
            foreach (var l in this.layers.Select(p => new { Layer = Document.Layers.FindName(this.Parameter[p].Name), Kind = p }))
            {
                var kind = l.Kind;
                l.Layer.On = show && this.Parameter[kind].IsVisible;
            }

            this.IsShown = show;
        }

        public override void RemoveFeature()
        {
            foreach (var layer in this.layers.Select(p => this.Document.Layers.FindName(this.Parameter[p].Name)))
            {
                foreach (var refObj in layer.GetReferenceObjects())
                    this.Document.Model.Entities.RemoveItem(refObj);
            }
        }

        public override List<string> GetLayerNames() => this.layers.Select(p =>
        {
            return this.Parameter[p].Name;
        }).ToList();

        public override void Draw()
        {
            // Missing layers are created before anything is added, because lines and labels look
            // their layer up by name.
            this.AddLayers();
            //draw the grid lines
            this.DrawGrid(this.Grid.XLine);
            this.DrawGrid(this.Grid.YLine);

            //create the value text
            foreach (var value in this.Grid.Value)
            {
                this.DrawValue(value.Key, value.Value);
            }
        }

        private void AddLayers()
        {
            foreach (var l in this.layers)
            {
                var d = this.Parameter[l];
                // An existing layer is left unchanged, so its color and on/off state are not reset
                // from Parameter.
                if (Document.Layers.FindName(d.Name) == null)
                {
                    var layer = Document.Layers.Add(d.Name);
                    layer.PenColor = new vdColor(d.PenSystemColor);
                    layer.On = d.IsVisible;
                }
            }
        }

        private void DrawGrid(IEnumerable<LineD> grid)
        {
            this.AddLayers();
            // Both line directions are placed on the grid layer.
            var layer = this.Document.Layers.FindName(this.Parameter[CutFillContourLayers.GridLayer].Name);
            foreach (var line in grid)
            {
                var entity = EntityHelper.GetEntity<vdLine>(this.Document);
                entity.StartPoint = line.StartPoint.ToGPoint();
                entity.EndPoint = line.EndPoint.ToGPoint();
                entity.Layer = layer;
                this.Document.Model.Entities.AddItem(entity);
            }
        }

        private void DrawValue(PointD point, double value)
        {
            DetailCutFillContour parameter = null;
            //draw the value text
            if (value < 0)
            {
                parameter = this.Parameter[CutFillContourLayers.NegativeLayer];
            }
            else if (value > 0)
            {
                parameter = this.Parameter[CutFillContourLayers.PositiveLayer];
            }
            else
            {
                return;
            }

            var entity = EntityHelper.GetEntity<vdText>(this.Document);
            entity.InsertionPoint = point.ToGPoint();
            // The value is rounded to two decimals with a metre suffix, for example -1.2345
            // becomes "-1.23m". ToString follows the current culture's decimal separator.
            entity.TextString = System.Math.Round(value, 2).ToString() + "m";
            entity.VerJustify = VectorDraw.Professional.Constants.VdConstVerJust.VdTextVerCen;
            entity.HorJustify = VectorDraw.Professional.Constants.VdConstHorJust.VdTextHorCenter;
            entity.Layer = Document.Layers.FindName(parameter.Name);
            entity.Height = parameter.TextHeight;
            this.Document.Model.Entities.AddItem(entity);
        }
    }
}
