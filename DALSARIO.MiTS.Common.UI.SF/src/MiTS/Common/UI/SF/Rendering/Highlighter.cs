/*
 * Blinks a magenta outline of the highlight shape from a HighlighterVM over the attached drawing.
 * Any property change on the view model, received through a weak listener, cancels a running blink
 * and rebuilds the outline polylines. It then starts a background task that alternately hooks and
 * unhooks a draw-after callback. After five on/off cycles the task clears the view model; Detach
 * cancels the task and drops the listener.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Renderers.Highlighting;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Render;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    public class Highlighter<T> : IDocumentExtension, IWeakEventListener
        where T : IDockElement
    {
        private readonly HighlighterVM<T> _vm;

        private CancellationTokenSource _cts;

        public vdDocument Document { get; set; }

        /// <summary>
        /// Static, so the outline is shared by every Highlighter instance; DrawAfter reads it on
        /// each redraw.
        /// </summary>
        private static vdPolyline[] _polygon;

        public Highlighter(HighlighterVM<T> vm)
        {

            _vm = vm;
            // An empty property name subscribes to changes of every property of the view model.
            PropertyChangedEventManager.AddListener(vm, this, string.Empty);
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (Document == null) return true;
            IHighlightShape layer = _vm.Shape;
            var center = layer?.GetCenter(_vm.Scale);
            // Nothing is highlighted when there is no document, or when the shape is missing or
            // has no center.
            if (!center.HasValue) return true;

            // Stops the previous blink loop before its outline is replaced.
            _cts?.Cancel();

            var polygon = new List<vdPolyline>();
            // Polygons are requested at the current pixel size, and each one becomes a polyline
            // that is closed or open as its source is.
            foreach (var polyline in layer.GetPolygons(_vm.Scale, Document.ActiveLayOut.PixelSize))
            {
                var poly = new vdPolyline(Document);
                foreach (var point in polyline.Points.PointList)
                {
                    poly.VertexList.Add(new gPoint(point.X, point.Y));
                }

                poly.Layer = Document.Layers.Standard;
                poly.Flag = polyline.IsClosed ? VdConstPlineFlag.PlFlagCLOSE : VdConstPlineFlag.PlFlagOPEN;
                poly.PenColor = new vdColor(System.Drawing.Color.Magenta);
                poly.PenWidth = Document.ActionLayout.PixelSize * 3;
                polygon.Add(poly);
            }

            _polygon = polygon.ToArray();
            Document.RequestRedraw();
            _cts = new CancellationTokenSource();
            Task.Factory.StartNew(() => DoHighlight(_cts.Token), _cts.Token);
            return true;
        }

        private void DoHighlight(CancellationToken token)
        {
            int iter = 0;

            // Each cycle shows the outline for 300 ms and hides it for 300 ms, so five cycles last
            // about three seconds.
            while (iter < 5)
            {
                try
                {
                    vdDocument doc = Document;
                    if (doc == null)
                    {
                        break;
                    }
                    doc.OnDrawAfter += DrawAfter;
                    doc.RequestRedraw();

                    Thread.Sleep(300);

                    doc.OnDrawAfter -= DrawAfter;
                    doc.RequestRedraw();

                    // Check for cancellation
                    if (token.IsCancellationRequested) return;

                    Thread.Sleep(300);

                    // Check for cancellation
                    if (token.IsCancellationRequested) return;
                }
                catch
                {
                    Document.OnDrawAfter -= DrawAfter;
                }


                iter++;
            }

            // Reached when the loop finishes or the document is gone; a cancelled run returns
            // earlier and leaves clearing to the caller that cancelled it.
            _vm.Clear();
        }

        private void DrawAfter(object sender, vdRender render)
        {
            var doc = Document;
            if (doc == null) return;
            // The renderer is started and ended here only if it was not already drawing, so an
            // open frame is left to its owner.
            var startDrw = !render.Started;
            if (startDrw) render.StartDraw(false);
            foreach (var poly in _polygon)
            {
                // The pen is reset to three pixels at the current zoom on every draw, so the line
                // keeps its on-screen width.
                poly.PenWidth = doc.ActionLayout.PixelSize * 3;
                poly.Update();
                poly.Draw(render);
            }

            if (startDrw) render.EndDraw();
        }

        public void Detach()
        {
            if (_cts != null)
            {
                _cts.Cancel();
                _vm.Clear();
            }
            // With Document null, a running loop breaks on its next pass and later view model
            // changes return early.
            Document = null;
            PropertyChangedEventManager.RemoveListener(_vm, this, string.Empty);
        }
    }
}
