/*
 * Draws attention to a polygon in a drawing. It centers the view on the polygon and then flashes
 * its outline on a background thread. Blink stores the form and the polygon in static fields and
 * starts the thread, replacing any thread still running. That thread builds a closed polyline and,
 * five times, hooks DrawAfter into the document's draw, redraws, waits 300 ms, unhooks and redraws
 * again, which takes about three seconds. Because the state is static, only one blink runs at a
 * time, and a new call takes over the shared fields.
 */
using System.Threading;
using DALSARIO.Communication;
using DALSARIO.Geometry;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Geometry;
using VectorDraw.Render;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;

namespace DALSARIO.OutputBase
{
    public sealed class PolygonBlinker
    {
        static Thread blinkThread;
        static PolygonD poly;

        static IThreadSafeRedrawable _form;
        static vdPolyline _polygon;

        public static void Blink(IThreadSafeRedrawable form, PolygonD poly)
        {
            if (form == null || poly == null)
            {
                return;
            }

            form.Activate();
            _form = form;

            PolygonBlinker.poly = poly;
            PointD center = poly.Centroid;
            // The view is centered on the polygon's centroid before blinking, so the flashing
            // outline is on screen.
            _form.Document.ActiveLayOut.ViewCenter = _form.Document.ActiveLayOut.World2ViewMatrix.Transform(new gPoint(center.X, center.Y));
            form.Redraw();
            if (blinkThread != null && blinkThread.IsAlive)
            {
                blinkThread.Abort();
            }

            blinkThread = new Thread(new ThreadStart(BlinkPolygon));
            blinkThread.Start();
        }

        private static void BlinkPolygon()
        {
            // The loop uses this local copy of the form, so a later Blink call that replaces _form
            // does not redirect the cycles of this thread.
            IThreadSafeRedrawable form = _form;
            vdPolyline polyline = new vdPolyline();
            // The polyline is never added to the document's entities. It appears only while
            // DrawAfter is attached to OnDrawAfter.
            polyline.SetUnRegisterDocument(_form.Document);
            polyline.setDocumentDefaults();

            for (int i = 0; i < poly.PCount; ++i)
            {
                polyline.VertexList.Add(new gPoint(poly[i].X, poly[i].Y));
            }

            polyline.Flag = VdConstPlineFlag.PlFlagCLOSE;
            polyline.PenColor = new vdColor((vdColor.ColorType)197);
            // The pen width is three pixel sizes of the current layout, so the outline looks about
            // three pixels wide at any zoom.
            polyline.PenWidth = _form.Document.ActionLayout.PixelSize * 3;
            _polygon = polyline;

            for (int i = 0; i < 5; ++i)
            {
                try
                {
                    form.Document.OnDrawAfter += new vdDocument.DrawAfterEventHandler(DrawAfter);
                    form.Redraw();
                    Thread.Sleep(300);
                    // Removing a new delegate works because delegates for the same static method
                    // compare equal.
                    form.Document.OnDrawAfter -= new vdDocument.DrawAfterEventHandler(DrawAfter);
                    form.Redraw();
                    Thread.Sleep(300);
                }
                catch
                {
                    // If a cycle throws, the handler is detached, so the outline is not left drawn
                    // on every later redraw.
                    form.Document.OnDrawAfter -= new vdDocument.DrawAfterEventHandler(DrawAfter);
                }
            }
        }

        private static void DrawAfter(object sender, vdRender render)
        {
            // DrawAfter can be called with the render already started. It ends a draw only when it
            // started that draw itself.
            bool started = render.Started;
            if (!started)
            {
                render.StartDraw(false);
            }
            _polygon.Draw(render);
            if (!started)
            {
                render.EndDraw();
            }
        }
    }
}
