/*
 * A view model exposes long-section parameters and their layers to an abstract renderer. The
 * renderer rebuilds its figures from the subclass's EntityGeneration. When a document is set, it
 * creates one LayerChangedMonitor per layer and subscribes to hatch, layer, text and line changes.
 * It unsubscribes them before the document changes. Every rebuild swaps the old figures for new
 * ones, zooms to extents and requests a redraw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Parameters.Detailing;
using VectorDraw.Professional;
using vdObjects = VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;


namespace DALSARIO.Networks.Renderers
{
    public abstract class LongSectionRendererVM<T> : RendererVMBase where T : LongSectionParams
    {
        public T Parameters
        {
            get;
        }

        protected LongSectionRendererVM(T param, RenderCollection collection) : base(collection)
        {
            Parameters = param;
        }

        /// <summary>
        /// The layers come straight from the parameters object.
        /// </summary>
        public override IEnumerable<ILayer> Layers => Parameters.Layers;
    }

    public abstract class LongSectionRenderer<T, U> : RendererBase<U> where T : LongSectionParams where U : LongSectionRendererVM<T>
    {
        private List<vdFigure> _figures = new List<vdFigure>();
        /// <summary>
        /// Monitors subscribed in AttachedHandlers; DetachedHandlers walks this list to
        /// unsubscribe.
        /// </summary>
        private readonly List<LayerChangedMonitor> _layerMonitors;

        protected LongSectionRenderer(U vm) : base(vm)
        {
            _layerMonitors = new List<LayerChangedMonitor>();
        }

        public override vdObjects.vdDocument Document
        {
            set
            {
                if (Document != null)
                {
                    DetachedHandlers();
                }

                base.Document = value;

                if (Document != null)
                {
                    AttachedHandlers();
                }
            }
        }

        protected void OnRegenRequested(object sender, EventArgs e)
        {
            UpdateView();
        }

        /// <summary>
        /// Rebuilds without the ZoomPrevious step that UpdateView adds.
        /// </summary>
        protected void OnParametersChanged(object sender, PropertyChangedEventArgs e)
        {
            InvokeIfRequired(Regen);
        }

        /// <summary>
        /// Matches the monitor events' handler signature.
        /// </summary>
        protected void UpdateView(object sender, PropertyChangedEventArgs e)
        {
            UpdateView();
        }

        /// <summary>
        /// Requests a regen through InvokeIfRequired, then calls ZoomPrevious on the document.
        /// </summary>
        protected void UpdateView()
        {
            InvokeIfRequired(Regen);
            Document?.ZoomPrevious();
        }

        protected virtual void AttachedHandlers()
        {
            foreach (var layer in ViewModel.Layers)
            {
                var monitor = new LayerChangedMonitor(layer);
                monitor.HatchChanged += UpdateView;
                monitor.LayerChanged += UpdateView;
                monitor.TextChanged += UpdateView;
                monitor.LineChanged += UpdateView;

                _layerMonitors.Add(monitor);
            }
        }

        protected virtual void DetachedHandlers()
        {
            foreach (var monitor in _layerMonitors)
            {
                monitor.HatchChanged -= UpdateView;
                monitor.LayerChanged -= UpdateView;
                monitor.TextChanged -= UpdateView;
                monitor.LineChanged -= UpdateView;
            }
        }

        protected override void Regen()
        {
            // With no document there is nothing to draw into, and the existing figures are kept.
            if (Document is null)
            {
                return;
            }


            RemoveEntities(_figures);
            _figures = EntityGeneration();
            AddEntities(_figures);
            Document?.ZoomExtents();
            Document?.RequestRedraw(false);
        }

        protected abstract List<vdFigure> EntityGeneration();

        public override void Detach()
        {
            RemoveEntities(_figures);
            base.Detach();
        }
    }
}
