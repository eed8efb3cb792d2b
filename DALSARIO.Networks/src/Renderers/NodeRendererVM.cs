using System;
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;
using System.Windows;

namespace DALSARIO.Networks.Renderers
{
    /// <summary>
    /// Defines the <see cref="NodeRendererVM{E, N}" />
    /// </summary>
    public abstract class NodeRendererVM<E, N> : EntityRendererVM<N> where N : INode where E: IEdge<N>
    {
        /// <summary>
        /// Defines the _helper
        /// </summary>
        private readonly INodeSizeHelper _helper;

        /// <summary>
        /// Gets the LayerGroups
        /// </summary>
        public abstract IEnumerable<NodeInputLayers> LayerGroups { get; }

        /// <summary>
        /// Gets the Properties
        /// </summary>
        public abstract IEnumerable<IDrawingProperty<N>> Properties { get; }

        /// <summary>
        /// The NodeLayer
        /// </summary>
        /// <param name="item">The item<see cref="N"/></param>
        /// <returns>The <see cref="ILayer"/></returns>
        public abstract ILayer NodeLayer(N item);

        /// <summary>
        /// The NodeMarkLayer
        /// </summary>
        /// <param name="item">The item<see cref="N"/></param>
        /// <returns>The <see cref="ILayer"/></returns>
        public abstract ILayer NodeMarkLayer(N item);

        /// <summary>
        /// The NodeDetailsLayer
        /// </summary>
        /// <param name="item">The item<see cref="N"/></param>
        /// <returns>The <see cref="ILayer"/></returns>
        public abstract ILayer NodeDetailsLayer(N item);

        /// <summary>
        /// Gets the DisplaySettings
        /// </summary>
        public IDisplaySettings DisplaySettings { get; }

        /// <summary>
        /// The GetOuterSize
        /// </summary>
        /// <param name="node">The node<see cref="N"/></param>
        /// <returns>The <see cref="double"/></returns>
        public double GetOuterSize(N node)
        {
            // This outer size drives both the mark offsets in the renderer and the selection
            // highlight radius.
            return _helper.GetOuterSize(node);
        }

        /// <summary>
        /// Gets the Monitor
        /// </summary>
        public NodeMonitor<N> Monitor { get; }

        /// <summary>
        /// Gets the NetworkMonitor
        /// </summary>
        public NetworkMonitor<E, N> NetworkMonitor { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="NodeRendererVM{E, N}"/> class.
        /// </summary>
        /// <param name="nodeMonitor">The nodeMonitor<see cref="NodeMonitor{T}"/></param>
        /// <param name="networkMonitor">The networkMonitor<see cref="NetworkMonitor{E, N}"/></param>
        /// <param name="entities">The entities<see cref="IObservableList{N}"/></param>
        /// <param name="sizeHelper">The sizeHelper<see cref="INodeSizeHelper"/></param>
        /// <param name="display">The display<see cref="IDisplaySettings"/></param>
        /// <param name="param">The param<see cref="EntityRendererVMParams"/></param>
        protected NodeRendererVM(NodeMonitor<N> nodeMonitor, NetworkMonitor<E, N> networkMonitor,
            IObservableList<N> entities, INodeSizeHelper sizeHelper, IDisplaySettings display,
            EntityRendererVMParams param) : base(
            entities, param)
        {
            _helper = sizeHelper;
            DisplaySettings = display;
            Monitor = nodeMonitor;
            // A weak subscription lets this view model be collected even though the size helper
            // outlives it.
            WeakEventManager<INodeSizeHelper, EventArgs>.AddHandler(sizeHelper, nameof(INodeSizeHelper.SizeChanged),
                OnSizeChanged);
            NetworkMonitor = networkMonitor;
        }

        /// <summary>
        /// The OnSizeChanged
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="EventArgs"/></param>
        private void OnSizeChanged(object? sender, EventArgs e)
        {
            // Any size change asks for a full regeneration, since every outline and mark offset
            // depends on the node size.
            RegenRequest?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Defines the RegenRequest
        /// </summary>
        public event EventHandler? RegenRequest;

        #region ForRendering

        /// <summary>
        /// The GetCircleOuterProfile
        /// </summary>
        /// <param name="n">The n<see cref="N"/></param>
        /// <returns>The <see cref="Circle"/></returns>
        public Circle GetCircleOuterProfile(N n)
        {
            return _helper.GetCircleOuterProfile(n);
        }

        /// <summary>
        /// The GetCircleInnerProfile
        /// </summary>
        /// <param name="n">The n<see cref="N"/></param>
        /// <returns>The <see cref="Circle"/></returns>
        public Circle GetCircleInnerProfile(N n)
        {
            return _helper.GetCircleInnerProfile(n);
        }

        /// <summary>
        /// The GetRectOuterProfile
        /// </summary>
        /// <param name="n">The n<see cref="N"/></param>
        /// <returns>The <see cref="RectangleD"/></returns>
        public RectangleD GetRectOuterProfile(N n)
        {
            return _helper.GetRectOuterProfile(n);
        }

        /// <summary>
        /// The GetRectInnerProfile
        /// </summary>
        /// <param name="n">The n<see cref="N"/></param>
        /// <returns>The <see cref="RectangleD"/></returns>
        public RectangleD GetRectInnerProfile(N n)
        {
            return _helper.GetRectInnerProfile(n);
        }

        #endregion
    }
}
