/*
 * Draws a live preview of an edge offset as grey line segments. The renderer listens to the offset
 * action's view model, and each time the offset distance changes to a new value it throws away the
 * previous figures. It then rebuilds one line for every consecutive pair of points in each offset
 * shape. When the view model reports that no offset is possible, it draws nothing. Detach removes
 * the subscription before handing over to the base class.
 */
using System;
using System.ComponentModel;
using System.Linq;

using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.Utilities.Extension;
using DALSARIO.Networks.Algorithms;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;
using DALSARIO.Networks.InputTools;

using VectorDraw.Professional.vdFigures;

namespace DALSARIO.Networks.Renderers
{
    /// <summary>
    /// Defines the <see cref="OffsetEdgeActionRenderer{E,N}" />
    /// </summary>
    public class OffsetEdgeActionRenderer<E,N> : ActionRendererBase<OffsetEdgeAction<E,N>>
        where E : class, IEdge<N>
            where N : class, INode
    {
        /// <summary>
        /// Defines the _prev
        /// </summary>
        private double _prev = double.NaN;

        /// <summary>
        /// Initializes a new instance of the <see cref="OffsetEdgeActionRenderer{E, N}"/> class.
        /// </summary>
        /// <param name="inputAction">The inputAction<see cref="OffsetEdgeAction{E, N}"/></param>
        public OffsetEdgeActionRenderer(OffsetEdgeAction<E, N> inputAction) : base(inputAction)
        {
            Action.ViewModel.PropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        /// The OnPropertyChanged
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="PropertyChangedEventArgs"/></param>
        private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // _prev starts as NaN, and NaN compares unequal to every value, so the first
            // notification always rebuilds. Repeated notifications that carry the same distance
            // are skipped.
            if (e.PropertyName == nameof(InputModes.EdgeOffsetVM<E, N>.OffsetDistance) && _prev != Action.ViewModel.OffsetDistance)
            {
                // The distance is recorded before the CanOffset check, so a distance that cannot
                // be offset is not retried until it changes.
                _prev = Action.ViewModel.OffsetDistance;
                // The figures are cleared before the early return, so an impossible offset leaves
                // no stale preview behind.
                Figures.Clear();
                if (!Action.ViewModel.CanOffset) return;
                // Pairwise joins only neighbouring points within one shape, so a shape of 4 points
                // gives 3 lines and separate shapes are never connected.
                foreach (var line in Action.ViewModel.GetOffsetShapes().SelectMany(
                    pts => pts.Pairwise((p1, p2) => new Line3D(p1, p2))))
                {
                    var vdLine = Create<vdLine>();
                    vdLine.StartPoint = new(line.StartPoint.X, line.StartPoint.Y, line.StartPoint.Z);
                    vdLine.EndPoint = new(line.EndPoint.X, line.EndPoint.Y, line.EndPoint.Z);
                    vdLine.PenColor.FromRGB(100, 100, 100);
                    Figures.Add(vdLine);
                }
            }
        }

        /// <summary>
        /// The Detach
        /// </summary>
        public override void Detach()
        {
            // The handler is removed here; otherwise the view model would keep calling into a
            // detached renderer.
            Action.ViewModel.PropertyChanged -= OnPropertyChanged;
            base.Detach();
        }
    }
}
