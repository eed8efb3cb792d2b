/*
 * Shows a preview while a corner is being placed on a polygon: a red circle at the current point
 * and two red dimensions measuring from it to the vertices at Index and Index minus one. The
 * overlay figures are created on the first CurrentPoint change and moved on every later one. A
 * zoom change rescales them to keep a size of 15 pixels.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.UI.SF.Input;
using DALSARIO.Utilities.Extension;
using DALSARIO.VectorDrawUtilities.Convertor;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    public class AddVertexActionRenderer : ActionRendererBase<AddCornerAction>
    {
        private vdCircle _circle;
        private readonly List<PointD> _neighbours;
        List<vdDimension> _lines = new();

        public AddVertexActionRenderer(AddCornerAction action) : base(action)
        {
            _neighbours = new List<PointD>();
            // The index is wrapped by the vertex count. The previous neighbour adds PCount before
            // subtracting one, so index 0 wraps to the last vertex: with 4 vertices and Index 0
            // the neighbours are vertices 0 and 3. An empty shape makes the modulo throw.
            _neighbours.Add(action.ViewModel.Shape[action.Index % action.ViewModel.Shape.PCount]);
            _neighbours.Add(action.ViewModel.Shape[(action.Index + action.ViewModel.Shape.PCount - 1) % action.ViewModel.Shape.PCount]);
        }



        protected override void OnActionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base handler is not called, so this renderer gets no MousePosition
            // notifications.
            if (e.PropertyName == nameof(AddCornerAction.CurrentPoint))
            {
                // An empty dimension list marks the first update, when the circle and one
                // dimension per neighbour are created.
                if (!_lines.Any())
                {
                    _circle = this.Create<vdCircle>();
                    _circle.Radius = Document.ActiveLayOut.PixelSize * 15;
                    _circle.PenColor.FromRGB(255, 0, 0);
                    Figures.Add(_circle);
                    foreach (var _ in _neighbours)
                    {
                        var newLine = CreateDimension();
                        newLine.PenColor.SystemColor = System.Drawing.Color.Red;
                        newLine.TextHeight = Document.ActionLayout.PixelSize * 15;
                        _lines.Add(newLine);
                        Figures.Add(newLine);
                    }
                }

                _circle.Center = Action.CurrentPoint.ToGPoint();
                _circle.Update();

                // Zip pairs dimensions and neighbours in creation order, so each dimension keeps
                // measuring to the same vertex.
                foreach (var dimAndNeighbour in _lines.Zip(_neighbours))
                {
                    var (line, neighbour) = (dimAndNeighbour.Item1, dimAndNeighbour.Item2);
                    line.DefPoint1 = Action.CurrentPoint.ToGPoint();
                    var other = neighbour;
                    line.DefPoint2 = other.ToGPoint();
                    line.LinePosition = (line.DefPoint1 + line.DefPoint2) / 2;
                    line.TextPosition = (line.DefPoint1 + line.DefPoint2) / 2;
                    line.Update();
                }
            }
        }

        protected override void OnZoomChanged()
        {
            foreach (var dim in _lines)
            {
                dim.TextHeight = Document.Model.PixelSize * 15;
                dim.Update();
            }
            // The circle does not exist until the first point update, and the dimension loop above
            // is then empty as well.
            if (_circle == null) return;

            _circle.Radius = Document.ActiveLayOut.PixelSize * 15;
            _circle.Update();
        }
    }
}
