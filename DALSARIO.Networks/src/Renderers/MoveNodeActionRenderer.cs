/*
 * Previews a node being dragged. A closed polyline outlining the node's profile follows the mouse,
 * and each neighbouring edge gets a dimension showing the span from the moved node to that edge's
 * adjacent point. The figures are created on the first mouse move and reused afterwards, so later
 * moves only rewrite vertices and dimension points. Zoom changes rescale the pen width and text
 * height so they keep a fixed screen size.
 */
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.InputTools;
using DALSARIO.VectorDrawUtilities.Convertor;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using System.Windows.Media;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Networks.Renderers
{
    public class MoveNodeActionRenderer<N,E> : ActionRendererBase<NodeMoveAction<N,E>> where N : class, INode where E : class, IEdge<N>
    {
        /// <summary>
        /// Stays null until the first mouse move; OnZoomChanged uses that to skip rescaling before
        /// anything exists.
        /// </summary>
        private vdPolyline _node;
        /// <summary>
        /// One dimension per neighbouring edge, in the same order as Action.NeighbouringEdges,
        /// which the later Zip relies on.
        /// </summary>
        private List<vdDimension> _dims;

        protected MoveNodeActionRenderer(NodeMoveAction<N, E> inputAction) : base(inputAction)
        {
        }

        /// <summary>
        /// Dimensions take the drain layer colour unless a subclass overrides this.
        /// </summary>
        protected virtual Color GetEdgeColor(E edge)
        {
            return Action.DrainLayer.Color;
        }
        protected override void OnMousePositionChanged(object sender, PropertyChangedEventArgs e)
        {
            var node = Action.Node;
            var pos = Action.MousePosition;
            if (_node is null)
            {
                _node = Create<vdPolyline>();
                _node.Flag = VdConstPlineFlag.PlFlagCLOSE;
                var color= Action.NodeLayer(node).Color;
                _node.PenColor.FromRGB(color.R, color.G ,color.B);
                _node.PenWidth = Document.ActionLayout.PixelSize * 3;
                Figures.Add(_node);

                this._dims = new List<vdDimension>();
                foreach (var neighbouringEdge in Action.NeighbouringEdges)
                {
                    var dimension = CreateDimension();
                    // Line and text colours follow the layer, while the pen colour is then set
                    // from the edge.
                    dimension.ExtLineColor = new vdColor(vdColor.ColorType.ByLayer);
                    dimension.DimLineColor = new vdColor(vdColor.ColorType.ByLayer);
                    dimension.TextColor = new vdColor(vdColor.ColorType.ByLayer);

                    var color2 = this.GetEdgeColor(neighbouringEdge);
                    dimension.PenColor.FromRGB(color2.R, color2.G, color2.B);
                    dimension.TextHeight = Document.ActionLayout.PixelSize * 15;

                    Figures.Add(dimension);
                    _dims.Add(dimension);
                }


            }

            // The outline is rebuilt from scratch on each move.
            _node.VertexList.RemoveAll();
            var rect = Action.Profile.Rect2Poly();
            // Every profile vertex is shifted by the mouse's offset from the node. For example,
            // with the node at (10,10) and the mouse at (13,14), diff is (-3,-4), so vertex (9,9)
            // moves to (12,13).
            var diff = node.Position - Action.MousePosition;
            for (var i = 0; i < rect.PCount; i++)
            {
                var point = rect[i] - diff;
                _node.VertexList.Add(new Vertex(point.X, point.Y, 0));
            }

            _node.Update();

            // Pairs edges and dimensions by position, so both sequences must keep the order they
            // had when the dimensions were created.
            foreach (var (edge, dim) in Action.NeighbouringEdges.Zip(_dims))
            {
                // The moved end uses the mouse. The other end uses the edge's intermediate point
                // nearest the node, or else the far node, so only the segment next to the node is
                // measured.
                if (edge.From == node)
                {
                    dim.DefPoint1 = new gPoint(pos.X, pos.Y);
                }
                else
                {
                    var fromPosition = edge.IntermediatePoints.Any() ? edge.IntermediatePoints.Last() : edge.From.Position;
                    dim.DefPoint1 = new gPoint(fromPosition.X, fromPosition.Y);
                }
                
                if (edge.To == node)
                {
                    dim.DefPoint2 = new gPoint(pos.X, pos.Y);
                }
                else
                {
                    var toPosition = edge.IntermediatePoints.Any() ? edge.IntermediatePoints.First() : edge.To.Position;
                    dim.DefPoint2 = new gPoint(toPosition.X, toPosition.Y);
                }

                // The dimension line and text are both placed at the midpoint of the two
                // definition points.
                dim.LinePosition = new gPoint((dim.DefPoint1.x + dim.DefPoint2.x) / 2, (dim.DefPoint1.y + dim.DefPoint2.y) / 2);
                dim.TextPosition = new gPoint((dim.DefPoint1.x + dim.DefPoint2.x) / 2, (dim.DefPoint1.y + dim.DefPoint2.y) / 2);

                dim.Update();
            }

            base.OnMousePositionChanged(sender, e);
        }

        protected override void OnZoomChanged()
        {
            if (_node is null)
            {
                return;
            }

            var doc = Document;
            // Pixel-based sizes are recomputed from the new pixel size, 3 for the pen and 15 for
            // the text, as at creation.
            _node.PenWidth = doc.ActionLayout.PixelSize * 3;
            _node.Update();
            foreach (var dim in _dims)
            {
                dim.TextHeight = doc.ActionLayout.PixelSize * 15;
                dim.Update();
            }

        }
    }
}
