/*
 * Previews the node mapping whenever the action's Node changes. It clears the figures and looks
 * for the first drain segment onto which the node projects strictly between its ends. It then
 * marks the node and its projection with red circles and joins them with a red line. A null node,
 * or no such segment, leaves the preview empty.
 */
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.InputTools;
using DALSARIO.VectorDrawUtilities.Convertor;
using System;
using System.ComponentModel;
using System.Drawing;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.UI.SF;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Networks.Renderers
{
    public class MapNodeActionRenderer<E,N> : ActionRendererBase<MapNodeAction<E, N>> where E:class, IEdge<N> where N:class, INode
    {
        public MapNodeActionRenderer(MapNodeAction<E,N> inputAction) : base(inputAction)
        {
        }

        protected override void OnActionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(Action.Node))
            {
                return;
            }

            // Clearing comes before the null check, so setting Node to null also erases the last
            // preview.
            Figures.Clear();

            if (Action.Node is null)
            {
                return;
            }

            // Consecutive drain points form the segments tested in order.
            foreach (var line in Action.Drain.Points.Pairwise((p1, p2) => new LineD(p1, p2)))
            {
                var pos = line.MapPointToLinePos(Action.Node.Position);
                // Skips segments whose projection position falls at or beyond either end.
                if (pos <= 0 || pos >= 1)
                {
                    continue;
                }

                var interpolatedPoint = line.Interpolate(pos);


                foreach (var point in new[] { Action.Node.Position, interpolatedPoint })
                {
                    var circle = Create<vdCircle>();
                    circle.Center = GeometryConvert.ToGPoint(point);
                    // Scaling by pixel size keeps the radius at 12 screen pixels.
                    circle.Radius = Document.ActionLayout.PixelSize * 12;
                    circle.PenColor = new vdColor(Color.Red);
                    Figures.Add(circle);
                }

                var projectionLine = Create<vdLine>();
                projectionLine.StartPoint = GeometryConvert.ToGPoint(Action.Node.Position);
                projectionLine.EndPoint = GeometryConvert.ToGPoint(interpolatedPoint);
                projectionLine.PenColor = new vdColor(Color.Red);
                Figures.Add(projectionLine);
                // Only the first matching segment is marked.
                return;
            }
        }
    }
}
