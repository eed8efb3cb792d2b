/*
 * An Eyeshot polyline that draws and renders with depth testing and depth writing switched off, so
 * it shows over other geometry; it starts with no points and reports an OrderIndex fixed at -1.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;
using System;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView
{
    public class LinearPathEx : LinearPath, IOrderIndex
    {
        public LinearPathEx() : base(Array.Empty<Point3D>())
        {
            this.OrderIndex = -1;
        }
        protected override void Draw(devDept.Eyeshot.DrawParams data)
        {
            // The push and the matching pop restore the earlier depth-stencil state, so only this
            // entity's drawing skips the depth test.
            data.RenderContext.PushDepthStencilState();
            data.RenderContext.SetState(depthStencilStateType.NoDepthTest_NoDepthWrite_Stencil_Off, false);
            base.Draw(data);
            data.RenderContext.PopDepthStencilState();
        }
        protected override void Render(devDept.Eyeshot.RenderParams data)
        {
            data.RenderContext.PushDepthStencilState();
            data.RenderContext.SetState(depthStencilStateType.NoDepthTest_NoDepthWrite_Stencil_Off, false);
            base.Render(data);
            data.RenderContext.PopDepthStencilState();
        }

        public int OrderIndex { get; }
    }
}
