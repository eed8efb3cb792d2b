/*
 * Base view model for the 3D view of a node and edge network, exposing one node layer and one edge
 * layer. It is available only while neither the network monitor nor the node monitor is updating.
 * Change events from either monitor raise IsAvailable once that monitor has stopped updating. When
 * IsAvailable is raised while available and edges exist, the node-size helper and the bounding box
 * are rebuilt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.ThreeDView;
using DALSARIO.Networks.Data;
using VectorDraw.Geometry;

namespace DALSARIO.Networks.ThreeDView
{
	public abstract class EntitiesVM<N, E> : FeatureVM, IEntityShapeProvider
		where N : INode
		where E : IEdge<N>
	{
		/// <summary>
		/// Null until OnMyPropertyChanged first rebuilds it, and GetNodeSize needs it to be set.
		/// </summary>
		private TrueNodeSize<N, E> _trueNodeSize;
		public abstract ObservableCollectionEx<E> NetworkEdges { get; }
		public abstract ObservableCollectionEx<N> Nodes { get; }
		protected abstract TrueNodeSize<N, E> TrueNodeSizeCreator();
		protected abstract object Monitor { get; }
		protected abstract void UpdateBoundingBox();

		protected INetworkContainer<E, N> Network { get; }

		protected EntitiesVM(INetworkContainer<E, N> network, MultiColorLayer nodeLayer, MultiColorLayer edgeLayer,
			IMasterParameter masterParams, Scale scale, Utilities.Logs.ILogger logger)
			: base(masterParams, scale, logger)
		{
			NodeLayer = nodeLayer;
			EdgeLayer = edgeLayer;
			Network = network;
			// Both monitors report through separate handlers so each can check its own IsUpdating
			// flag.
			network.NodeMonitor.NetworkChanged += OnNodeChanged;
			network.NetworkMonitor.NetworkChanged += OnNetworkChanged;
		}

		private void OnNetworkChanged(object sender, EventArgs e)
		{
			// Events that arrive while this monitor is mid-update are dropped; only events after
			// it finishes raise IsAvailable.
			if (Network.NetworkMonitor.IsUpdating) return;
			RaisePropertyChanged("IsAvailable");
		}

		public double GetNodeSize(N node) => _trueNodeSize.GetOuterSize(node);

		private void OnNodeChanged(object sender, EventArgs e)
		{
			if (Network.NodeMonitor.IsUpdating) return;
			RaisePropertyChanged("IsAvailable");
		}

		public abstract IEnumerable<PolygonProjection> Shapes { get; }
		public abstract bool CanHaveInternalWall { get; }
		public abstract bool CanWallGoDown { get; }

		public MultiColorLayer NodeLayer { get; }
		public MultiColorLayer EdgeLayer { get; }

		public override IEnumerable<MultiColorLayer> Layers
		{
			get
			{
				yield return NodeLayer;
				yield return EdgeLayer;
			}
		}

		public override bool IsAvailable => Network != null && !Network.NetworkMonitor.IsUpdating &&
		                                    !Network.NodeMonitor.IsUpdating;

		protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// While either monitor is updating, no property change reaches the base handler.
			if (!IsAvailable) return;
			if (e.PropertyName == "Monitor") RaisePropertyChanged("IsAvailable");
			// The rebuild runs only on an IsAvailable notification while available and once
			// NetworkEdges exists. TrueNodeSizeCreator and UpdateBoundingBox therefore see a
			// network that is not being updated.
			if (e.PropertyName == "IsAvailable" && IsAvailable && NetworkEdges != null)
			{
				_trueNodeSize = TrueNodeSizeCreator();
				UpdateBoundingBox();
			}

			base.OnMyPropertyChanged(sender, e);
		}

		/// <summary>
		/// The explicit interface member exposes the base IsRendered value unchanged.
		/// </summary>
		bool IEntityShapeProvider.IsRendered => base.IsRendered;
	}
}
