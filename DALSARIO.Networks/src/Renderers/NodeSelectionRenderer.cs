using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.Networks.Data;
using System.Collections.Generic;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Geometry;

namespace DALSARIO.Networks.Renderers
{
    /// <summary>
    /// Defines the <see cref="NodeSelectionRenderer{T}" />
    /// </summary>
    public class NodeSelectionRenderer<T> : SelectionRendererBase<T> where T : INode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NodeSelectionRenderer{T}"/> class.
        /// </summary>
        /// <param name="vm">The vm<see cref="NodeSelectionRendererVM{T}"/></param>
        public NodeSelectionRenderer(NodeSelectionRendererVM<T> vm) : base(vm)
        {
        }

        /// <summary>
        /// The Draw
        /// </summary>
        /// <param name="render">The render<see cref="vdRender"/></param>
        /// <returns>The <see cref="IEnumerable{vdFigure}"/></returns>
        protected override IEnumerable<vdFigure> Draw(vdRender render)
        {
            foreach (var item in ViewModel.Items)
            {
                var size = ((NodeSelectionRendererVM<T>)ViewModel).GetSize(item);
                var circle = Create<vdCircle>();
                circle.Center = new gPoint(item.X, item.Y);
                // The highlight circle radius is twice the outer size, so it surrounds the node
                // outline whatever its shape.
                circle.Radius = size * 2;
                // Pen width is tied to pixel size, so the ring stays three pixels wide at any
                // zoom.
                circle.PenWidth = render.PixelSize * 3;
                yield return circle;
            }
        }
    }
}
