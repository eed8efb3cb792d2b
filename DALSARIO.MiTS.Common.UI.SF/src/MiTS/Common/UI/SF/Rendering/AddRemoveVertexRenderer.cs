/*
 * Draws the editing overlay for a polygon's vertices: a thin closed band around every edge and a
 * circle on every vertex, with the selected vertex in the selection color. Sizes come from the
 * current pixel size, so the overlay keeps the same on-screen size at any zoom. Figures are
 * produced lazily by the iterator, so nothing is created until the caller enumerates Draw.
 */
using System.Collections.Generic;
using System.Windows.Media;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    public class AddRemoveVertexRenderer : SelectionRendererBase<DALSARIO.MiTS.Common.Data.Entities.IPolygonShape>
    {

        public AddRemoveVertexRenderer(AddRemoveVertexRendererVM viewModel) : base(viewModel)
        {
        }

        /// <summary>
        /// Fifteen screen pixels in drawing units. With a pixel size of 0.02 this is 0.3, which
        /// gives bands offset 0.15 to each side of an edge and circles of radius 0.3.
        /// </summary>
        private double SnappingSize => Document.ActiveLayOut.PixelSize * 15;

        protected override IEnumerable<vdFigure> Draw(vdRender render)
        {
            var vm = (AddRemoveVertexRendererVM) ViewModel;

            var poly = vm.Shape;
            if (poly != null)
            {
                foreach (var line in poly.GetPolyLines())
                {
                    var polygonalArc = Create<vdPolyline>();
                    var ln1 = line.ParallelLine(SnappingSize * 0.5);
                    var ln2 = line.ParallelLine(-SnappingSize * 0.5);
                    // The corners go along one offset line and come back along the other, so the
                    // closed polyline forms a rectangle instead of a crossed shape.
                    polygonalArc.VertexList.Add(new VectorDraw.Geometry.gPoint(ln1.StartPoint.X, ln1.StartPoint.Y));
                    polygonalArc.VertexList.Add(new VectorDraw.Geometry.gPoint(ln1.EndPoint.X, ln1.EndPoint.Y));
                    polygonalArc.VertexList.Add(new VectorDraw.Geometry.gPoint(ln2.EndPoint.X, ln2.EndPoint.Y));
                    polygonalArc.VertexList.Add(new VectorDraw.Geometry.gPoint(ln2.StartPoint.X, ln2.StartPoint.Y));
                    polygonalArc.Flag = VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE;
                    yield return polygonalArc;
                }

                for (var i = 0; i < poly.PCount; i++)
                {
                    var pt = poly[i];
                    var circle = Create<vdCircle>();

                    circle.Center = pt.ToGPoint();
                    circle.Radius = SnappingSize;

                    // A SelectedNodeIndex outside 0 to PCount minus 1 leaves every circle in the
                    // default color.
                    var color = i == vm.SelectedNodeIndex
                        ? GetSelectionColor(vm.SelectionColor)
                        : Color; //Selection color is used to indicate selection

                    circle.PenColor = color;

                    yield return circle;
                }
            }
            
        }

        private vdColor GetSelectionColor(System.Windows.Media.Color color)
        {
            // Only the RGB channels are copied, so the alpha of the selection color is ignored.
            var gdiColor = new vdColor();
            gdiColor.FromRGB(color.R, color.G, color.B);
            return gdiColor;
        }
    }
}
