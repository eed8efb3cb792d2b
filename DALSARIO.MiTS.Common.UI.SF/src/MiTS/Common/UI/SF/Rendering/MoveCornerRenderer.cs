/*
 * Marks every vertex of the polygon shape held by a MoveCornerRendererVM with a circle whose
 * radius is 15 pixels at the active layout's zoom; nothing is drawn while the shape is null.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.VectorDrawUtilities;
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    public class MoveCornerRenderer : SelectionRendererBase<IPolygonShape>
    {
        public MoveCornerRenderer(MoveCornerRendererVM viewModel) : base(viewModel)
        {
        }

        /// <summary>
        /// Figures are yielded lazily, creating one new circle per vertex each time the sequence is
        /// enumerated.
        /// </summary>
        protected override IEnumerable<vdFigure> Draw(vdRender render)
        {
            var poly = ((MoveCornerRendererVM)this.ViewModel).Shape;
            if (poly != null)
            {
                foreach (var pt in poly)
                {
                    var circle = this.Create<vdCircle>();
                    circle.Center = pt.ToGPoint();
                    circle.Radius = this.Document.ActiveLayOut.PixelSize * 15;
                    yield return circle;
                }
            }
        }
    }
}
