/*
 * Runs redraw and zoom on the thread that owns the document's action control. From another thread
 * the action is posted with BeginInvoke; when no control is reachable, nothing happens.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.VM.Renderers;
using System;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    public static class DocumentExtension
    {
        public static void RequestRedraw(this IvdDocument? doc, bool doItNow=false)
        {
            var control = doc?.Model?.Document?.ActionControl;

            if (control == null)
                return;

            void Action() => doc?.Redraw(doItNow);
            if (control.InvokeRequired)
                control.BeginInvoke(Action);
            else
                Action();
        }

        public static void Zoom(this vdDocument? doc, ZoomHelper helper)
        {
            var control = doc?.Model?.Document?.ActionControl;

            if (control == null)
                return;

            RectangleD p = helper.Extents;

            // The corners are the lower-left and upper-right of the extents. For example, Left 0,
            // Right 10, Bottom 2, Top 5 gives a window from (0,2) to (10,5).
            var pt1 = new gPoint(p.Left, p.Bottom);
            var pt2 = new gPoint(p.Right, p.Top);
            void Action() => doc?.ZoomWindow(pt1, pt2);
            if (control.InvokeRequired)
                control.BeginInvoke(Action);
            else
                Action();
        }


    }
}
