/*
 * An Eyeshot mesh built from an existing EntityMesh that draws and renders with depth testing and
 * depth writing off, so it appears on top of other geometry. Each pass saves and restores the
 * depth-stencil state around the base call, and OrderIndex stays -1.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView
{
    public class OverlayMesh : EntityMesh, IOrderIndex
    {
        public OverlayMesh(EntityMesh another) : base(another)
        {
            this.OrderIndex = -1;
        }
        protected override void Draw(devDept.Eyeshot.DrawParams data)
        {
            // Without the matching pop, entities drawn later would inherit the disabled depth
            // test.
            data.RenderContext.PushDepthStencilState();
            data.RenderContext.SetState(depthStencilStateType.NoDepthTest_NoDepthWrite_Stencil_Off, false);
            base.Draw(data);
            data.RenderContext.PopDepthStencilState();
        }
        protected override void Render(devDept.Eyeshot.RenderParams data)
        {
            data.RenderContext.PushDepthStencilState();
            data.RenderContext.SetState(depthStencilStateType.NoDepthTest_NoDepthWrite_Stencil_Off, false);
            // The render pass goes through Render, inside the same depth-state push and pop.
            base.Render(data);
            data.RenderContext.PopDepthStencilState();
        }

        public int OrderIndex { get; }
    }
}
