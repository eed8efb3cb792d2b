/*
 * While a polygon corner is dragged, draws a red dimension from the mouse position to each of the
 * corner's two neighbouring vertices. The dimensions are created on the first mouse move and
 * repositioned on every later one. Their text height is rescaled on zoom so it stays about 15
 * pixels tall.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.UI.SF.Input;
using DALSARIO.Utilities.Extension;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.VectorDrawUtilities.Extension;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    public class MoveCornerActionRenderer : ActionRendererBase<MoveCornerAction>
    {
        private readonly List<PointD> _neighbours;
        private List<vdDimension> _lines = new List<vdDimension>();

        public MoveCornerActionRenderer(MoveCornerAction action) : base(action)
        {
            _neighbours = new List<PointD>();
            // Next and previous vertices wrap around the polygon. Adding PCount before subtracting
            // keeps the operand non-negative, since C# % keeps the sign of the dividend: with four
            // points and Index 0 the neighbours are 1 and 3.
            _neighbours.Add(action.ViewModel.Shape[(action.Index + 1) % action.ViewModel.Shape.PCount]);
            _neighbours.Add(action.ViewModel.Shape[(action.Index + action.ViewModel.Shape.PCount - 1) % action.ViewModel.Shape.PCount]);
    }

    protected override void OnMousePositionChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_lines.Any())
            {
                foreach (var neighbour in _neighbours)
                {
                    var line = CreateDimension();
                    line.PenColor.SystemColor = Color.Red;
                    line.TextHeight = Document.ActionLayout.PixelSize * 15;
                    _lines.Add(line);
                    Figures.Add(line);
                }
            }

            foreach (var (line, neighbour) in _lines.Zip(_neighbours))
            {
                line.DefPoint1 = Action.MousePosition.ToGPoint();
                PointD pp = neighbour;
                line.DefPoint2 = pp.ToGPoint();
                // The dimension line and its text sit at the midpoint between the mouse and the
                // neighbour.
                line.LinePosition = (line.DefPoint1 + line.DefPoint2) / 2;
                line.TextPosition = (line.DefPoint1 + line.DefPoint2) / 2;
                line.Update();
            }

            base.OnMousePositionChanged(sender, e);
        }



        protected override void OnZoomChanged()
        {
            foreach (var line in _lines)
            {
                line.TextHeight = Document.Model.PixelSize * 15;
                line.Update();
            }
        }
    }
}
