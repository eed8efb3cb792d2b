/*
 * Turns a node size from an INodeSizeHelper into a square or a circle around the node, and
 * supplies sizes derived from a text layer's Height. TextBasedNodeSize gives every node the same
 * value for both inner and outer size. It raises SizeChanged when the layer's Height changes.
 * TextBasedNodeSizeSelector picks a layer for each node through a selector function. It creates
 * one TextBasedNodeSize per layer on first use and forwards that provider's SizeChanged as its
 * own.
 */
using DALSARIO.Geometry;
using DALSARIO.Networks.Data;
using System;
using System.ComponentModel;

namespace DALSARIO.Networks.Helper
{
    public static class NodeSizeHelperExt 
    {
        public static RectangleD GetRectOuterProfile(this INodeSizeHelper helper, INode node)
        {
            return GetRectProfile(node, helper.GetOuterSize(node));
        }

        public static RectangleD GetRectInnerProfile(this INodeSizeHelper helper, INode node)
        {
            return GetRectProfile(node, helper.GetInnerSize(node));
        }

        private static RectangleD GetRectProfile(INode node, double length)
        {
            var halfLength = length / 2;

            // Halving and then doubling gives back length, so the width and height both equal the
            // size. A size of 12 gives a 12 by 12 rectangle placed at node.Position.
            return RectangleD.Create(node.Position, 2 * halfLength, 2 * halfLength);
        }

        public static Circle GetCircleOuterProfile(this INodeSizeHelper helper,INode node)
        {
            return GetCircleProfile(node, helper.GetOuterSize(node));
        }

        public static Circle GetCircleInnerProfile(this INodeSizeHelper helper, INode node)
        {
            return GetCircleProfile(node, helper.GetInnerSize(node));
        }

        private static Circle GetCircleProfile(INode node, double diameter)
        {
            // The size is taken as a diameter. A size of 12 gives a circle of radius 6 at the
            // node's X and Y.
            return new Circle(node.X, node.Y, diameter / 2);
        }
    }

    public class TextBasedNodeSize : INodeSizeHelper
    {
        private readonly MiTS.Common.Data.Layers.TextProperties _heighLayer;

        public TextBasedNodeSize(MiTS.Common.Data.Layers.TextProperties heightLayer)
        {
            _heighLayer = heightLayer;
            // The subscription is weak and reacts only to Height changes.
            PropertyChangedEventManager.AddHandler(heightLayer, OnHeightChanged, "Height");
        }
        double INodeSizeHelper.GetInnerSize(INode node)
        {
            return GetSize(node);
        }

        double INodeSizeHelper.GetOuterSize(INode node)
        {
            return GetSize(node);
        }

        public double GetSize(INode node)
        {
            // This evaluates as (Height * 6) / 5, so a Height of 10 gives 12. The node itself does
            // not affect the result.
            return _heighLayer.Height * 6/5;
        }

        private void OnHeightChanged(object sender, PropertyChangedEventArgs e)
        {
            SizeChanged?.Invoke(this,EventArgs.Empty);
        }

        public event EventHandler SizeChanged;
    }

    public class TextBasedNodeSizeSelector : INodeSizeHelper
    {
        private readonly Func<INode, MiTS.Common.Data.Layers.TextProperties> _selector;
        /// <summary>
        /// Holds one size provider for each layer instance the selector has returned. Nothing
        /// removes entries, so each layer is subscribed to only once.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<MiTS.Common.Data.Layers.TextProperties, TextBasedNodeSize> _providers = new System.Collections.Generic.Dictionary<MiTS.Common.Data.Layers.TextProperties, TextBasedNodeSize>();

        public TextBasedNodeSizeSelector(Func<INode,MiTS.Common.Data.Layers.TextProperties> selector)
        {
            _selector = selector;
        }

        double INodeSizeHelper.GetInnerSize(INode node)
        {
            return GetSize(node);
        }

        double INodeSizeHelper.GetOuterSize(INode node)
        {
            return GetSize(node);
        }

        public double GetSize(INode node)
        {
            var layer = _selector(node);

            // On a layer's first use a provider is created and hooked up. Later Height changes on
            // that layer then raise this selector's SizeChanged. Layers that were never queried
            // raise nothing. If the selector returns null, ContainsKey throws
            // ArgumentNullException.
            if (_providers.ContainsKey(layer) == false)
            {
                var provider = new TextBasedNodeSize(layer);

                provider.SizeChanged += OnSizeChanged;

                _providers.Add(layer,provider);
            }

            return _providers[layer].GetSize(node);
        }

        private void OnSizeChanged(object sender, EventArgs e)
        {
            SizeChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler SizeChanged;
    }
}
