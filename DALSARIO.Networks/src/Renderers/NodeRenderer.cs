using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Rendering;
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Parameters;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using DALSARIO.VectorDrawUtilities.Convertor;

namespace DALSARIO.Networks.Renderers
{
    /// <summary>
    /// Defines the <see cref="NodeRenderer{E, N}" />
    /// </summary>
    public abstract class NodeRenderer<E, N> : EntityRenderer<N, NodeRenderer<E, N>.NodeEntities, NodeRendererVM<E, N>>
        where N : class, INode where E : IEdge<N>
    {
        /// <summary>
        /// Defines the <see cref="NodeEntities" />
        /// </summary>
        /// <param name="Bounds"></param>
        /// <param name="Mark"></param>
        /// <param name="Details"></param>
        public class NodeEntities(vdFigure?[] bounds, vdText mark, List<vdText?> details) : IRendererEntities
        {
            /// <summary>
            /// The Bounds
            /// </summary>
            public vdFigure?[] Bounds { get; } = bounds;
            /// <summary>
            /// The Mark
            /// </summary>
            public vdText Mark { get; } = mark;
            /// <summary>
            /// The Details
            /// </summary>
            public List<vdText?> Details { get; } = details;
            /// <summary>
            /// The Figures
            /// </summary>
            public IEnumerable<vdFigure> Figures =>
                new []{Mark}.Concat(Bounds).Concat(Details).Where(i => i != null)!;
        }

        /// <summary>
        /// Gets the UpdateHelper
        /// </summary>
        protected UpdateHelper<N> UpdateHelper { get; }

        /// <summary>
        /// Moves and rotations are queued through the node monitor, a change of node sizes
        /// redraws everything, and a change of the details' text repositions the details.
        /// </summary>
        protected NodeRenderer(NodeRendererVM<E, N> viewModel) : base(viewModel)
        {
            UpdateHelper = new UpdateHelper<N>(viewModel.Monitor, UpdateNodes);
            viewModel.NetworkMonitor.NetworkChanged += OnNetworkChanged;
            viewModel.RegenRequest += OnRegenRequested;
            foreach (var layers in viewModel.LayerGroups)
            {
                PropertyChangedEventManager.AddHandler(layers.Details.TextProperties, OnDetailsChanged, string.Empty);
            }
        }

        /// <summary>
        /// The OnNetworkChanged
        /// </summary>
        private void OnNetworkChanged(object? sender, EventArgs e)
        {
        }

        /// <summary>
        /// UpdateNodes
        /// </summary>
        /// <param name="toUpdates">The toUpdates<see cref="IEnumerable{N}"/></param>
        private void UpdateNodes(IEnumerable<N> toUpdates)
        {
            BeginInvokeIfRequired(() => { Update(toUpdates); });
        }

        /// <summary>
        /// The NodeMarkPositionOffset
        /// </summary>
        /// <param name="item">The item<see cref="N"/></param>
        /// <returns>The <see cref="PointD"/></returns>
        private PointD NodeMarkPositionOffset(N item)
        {
            // The mark sits on the node's outer outline: hw is half the outer size, so with an
            // outer size of 1000 a TopRight mark is offset by (500, 500) from the node centre.
            var display = item.NodeMarkDisplay;
            var hw = ViewModel.GetOuterSize(item) / 2;
            switch (display.MarkPosition)
            {
                case NodeMarkPosition.BottomCenter:
                    return new PointD(0, -hw);
                case NodeMarkPosition.BottomLeft:
                    return new PointD(-hw, -hw);
                case NodeMarkPosition.BottomRight:
                    return new PointD(hw, -hw);
                case NodeMarkPosition.Center:
                    return new PointD(0, 0);
                case NodeMarkPosition.MiddleLeft:
                    return new PointD(-hw, 0);
                case NodeMarkPosition.MiddleRight:
                    return new PointD(hw, 0);
                case NodeMarkPosition.TopCenter:
                    return new PointD(0, hw);
                case NodeMarkPosition.TopLeft:
                    return new PointD(-hw, hw);
                case NodeMarkPosition.TopRight:
                    return new PointD(hw, hw);
                // Any position not listed falls back to the node centre, the same as Center.
                default:
                    return new PointD(0, 0);
            }
        }

        /// <summary>
        /// The CreateText
        /// </summary>
        /// <param name="item">The item<see cref="N"/></param>
        /// <param name="txtLayer">The txtLayer<see cref="ILayer"/></param>
        /// <param name="txtString">The txtString<see cref="string"/></param>
        /// <returns>The <see cref="vdText"/></returns>
        private vdText CreateText(N item, ILayer txtLayer, string txtString)
        {
            var mark = Create<vdText>(txtLayer);
            mark.TextString = txtString;
            // The text string is set before positioning so the new text carries its content when
            // UpdateText applies placement and justification.
            UpdateText(item, mark, txtLayer);
            return mark;
        }

        /// <summary>
        /// The UpdateText
        /// </summary>
        /// <param name="item">The item<see cref="N"/></param>
        /// <param name="mark">The mark<see cref="vdText"/></param>
        /// <param name="txtLayer">The txtLayer<see cref="ILayer"/></param>
        private void UpdateText(N item, vdText mark, ILayer txtLayer)
        {
            var offset = NodeMarkPositionOffset(item);
            // A NaN ground level would poison the insertion point, so the mark is placed at
            // elevation 0 instead.
            mark.InsertionPoint = new gPoint( item.X + offset.X, item.Y + offset.Y, double.IsNaN(item.GroundLevelMM) ? 0 : item.GroundLevelMM);
            mark.Rotation = XMath.Deg2Rad(item.Rotation);
            // Justification comes from the node only when its setting is Custom; otherwise the
            // text layer's own justification applies.
            mark.HorJustify = (VectorDraw.Professional.Constants.VdConstHorJust)(item.NodeMarkDisplay.HorzJustifySetting == TextPositionSetting.Custom ? item.NodeMarkDisplay.HorzJustify : txtLayer.TextProperties.HorizontalJustification);
            mark.VerJustify = (VectorDraw.Professional.Constants.VdConstVerJust)(item.NodeMarkDisplay.VerticalJustifySetting == TextPositionSetting.Custom ? item.NodeMarkDisplay.VerticalJustify : txtLayer.TextProperties.VerticalJustification);
        }

        /// <summary>
        /// The CreateFigures
        /// </summary>
        /// <param name="item">The item<see cref="N"/></param>
        /// <returns>The <see cref="NodeEntities"/></returns>
        protected override NodeEntities CreateFigures(N item)
        {
            // Slot 0 always holds the outer outline and slot 1 the inner one; a slot stays null
            // when the display setting hides that outline, so readers of Bounds must allow for
            // nulls.
            var bounds = new vdFigure?[2];
            if (ViewModel.DisplaySettings.NodeDisplay != NodeDisplay.InnerProfile)
                bounds[0] = CreateOuterProfile(item);
            if (ViewModel.DisplaySettings.NodeDisplay != NodeDisplay.OuterProfile)
                bounds[1] = CreateInnerProfile(item);
            var text = CreateText(item, ViewModel.NodeMarkLayer(item), item.Mark);
            // One detail text per visible property, in the order Properties yields them; that
            // order is the stacking order used by PositionProperties.
            var details = ViewModel.Properties.Where(p => p.Visible).Select(property => CreateText(item, ViewModel.NodeDetailsLayer(item),$"{property.Label} = {property.Getter(item)}")).ToList<vdText?>();
            // Details are stacked relative to the mark, so the mark must be created and placed
            // first.
            PositionProperties(details, item, text.InsertionPoint);
            return new NodeEntities(bounds, text, details);
        }

        /// <summary>
        /// The CreateRectOuterProfile
        /// </summary>
        /// <param name="item">The item<see cref="N"/></param>
        /// <returns>The <see cref="vdFigure"/></returns>
        private vdFigure CreateRectOuterProfile(N item)
        {
            return CreateRectProfile(item, ViewModel.GetRectOuterProfile(item), item.Rotation);
        }

        /// <summary>
        /// The CreateRectInnerProfile
        /// </summary>
        /// <param name="item">The item<see cref="N"/></param>
        /// <returns>The <see cref="vdFigure"/></returns>
        private vdFigure CreateRectInnerProfile(N item)
        {
            return CreateRectProfile(item, ViewModel.GetRectInnerProfile(item), item.Rotation);
        }

        /// <summary>
        /// The CreateRectProfile
        /// </summary>
        /// <param name="item">The item<see cref="N"/></param>
        /// <param name="rect">The rect<see cref="RectangleD"/></param>
        /// <param name="rotation">The rotation<see cref="double"/></param>
        /// <returns>The <see cref="vdFigure"/></returns>
        private vdFigure CreateRectProfile(N item, RectangleD rect, double rotation)
        {
            var vdRect = Create<vdRect>(ViewModel.NodeLayer(item));
            UpdateRectProfile(vdRect, rect, rotation);
            return vdRect;
        }

        /// <summary>
        /// The UpdateRectProfile
        /// </summary>
        /// <param name="vdRect">The vdRect<see cref="vdRect"/></param>
        /// <param name="rect">The rect<see cref="RectangleD"/></param>
        /// <param name="rotation">The rotation<see cref="double"/></param>
        private void UpdateRectProfile(vdRect vdRect, RectangleD rect, double rotation)
        {
            vdRect.Rotation = rotation;
            vdRect.InsertionPoint = rect.BotLeft.ToGPoint();
            vdRect.Width = rect.Width;
            vdRect.Height = rect.Height;
        }

        /// <summary>
        /// The CreateCircleOuterProfile
        /// </summary>
        /// <param name="item">The item<see cref="N"/></param>
        /// <returns>The <see cref="vdFigure"/></returns>
        private vdFigure? CreateCircleOuterProfile(N item)
        {
            return CreateCircleProfile(item, ViewModel.GetCircleOuterProfile(item));
        }

        /// <summary>
        /// The CreateCircleInnerProfile
        /// </summary>
        /// <param name="item">The item<see cref="N"/></param>
        /// <returns>The <see cref="vdFigure"/></returns>
        private vdFigure? CreateCircleInnerProfile(N item)
        {
            return CreateCircleProfile(item, ViewModel.GetCircleInnerProfile(item));
        }

        /// <summary>
        /// The CreateCircleProfile
        /// </summary>
        /// <param name="item">The item<see cref="N"/></param>
        /// <param name="circle">The circle<see cref="Circle"/></param>
        /// <returns>The <see cref="vdFigure"/></returns>
        private vdFigure CreateCircleProfile(N item, Circle circle)
        {
            var vdCircle = Create<vdCircle>(ViewModel.NodeLayer(item));
            UpdateCircleProfile(vdCircle, circle);
            return vdCircle;
        }

        /// <summary>
        /// The UpdateCircleProfile
        /// </summary>
        /// <param name="vdCircle">The vdCircle<see cref="vdCircle"/></param>
        /// <param name="circle">The circle<see cref="Circle"/></param>
        private void UpdateCircleProfile(vdCircle vdCircle, Circle circle)
        {
            vdCircle.Center = circle.CenterPoint.ToGPoint();
            vdCircle.Radius = circle.Radius;
        }

        /// <summary>
        /// The CreateOuterProfile
        /// </summary>
        /// <param name="item">The item<see cref="N"/></param>
        /// <returns>The <see cref="vdFigure?"/></returns>
        private vdFigure? CreateOuterProfile(N item)
        {
            // Only Circle selects circles; every other shape setting draws rectangles.
            return (ViewModel.DisplaySettings.NodeShapeDisplay == NodeShapeDisplay.Circle)
                ? CreateCircleOuterProfile(item)
                : CreateRectOuterProfile(item);
        }

        /// <summary>
        /// The CreateInnerProfile
        /// </summary>
        /// <param name="item">The item<see cref="N"/></param>
        /// <returns>The <see cref="vdFigure"/></returns>
        private vdFigure? CreateInnerProfile(N item)
        {
            return (ViewModel.DisplaySettings.NodeShapeDisplay == NodeShapeDisplay.Circle)
                ? CreateCircleInnerProfile(item)
                : CreateRectInnerProfile(item);
        }

        /// <summary>
        /// The UpdateInnerShape
        /// </summary>
        /// <param name="bounds">The bounds<see cref="vdFigure"/></param>
        /// <param name="node">The node<see cref="N"/></param>
        private void UpdateInnerShape(vdFigure bounds, N node)
        {
            // The cast assumes the existing figure was created under the same shape setting; a
            // figure made as a rectangle would fail this cast after switching to Circle.
            if (ViewModel.DisplaySettings.NodeShapeDisplay == NodeShapeDisplay.Circle)
            {
                UpdateCircleProfile((vdCircle)bounds, ViewModel.GetCircleInnerProfile(node));
            }
            else
            {
                UpdateRectProfile((vdRect)bounds, ViewModel.GetRectInnerProfile(node), node.Rotation);
            }
        }

        /// <summary>
        /// The UpdateOuterShape
        /// </summary>
        /// <param name="bounds">The bounds<see cref="vdFigure"/></param>
        /// <param name="node">The node<see cref="N"/></param>
        private void UpdateOuterShape(vdFigure bounds, N node)
        {
            if (ViewModel.DisplaySettings.NodeShapeDisplay == NodeShapeDisplay.Circle)
            {
                UpdateCircleProfile((vdCircle)bounds, ViewModel.GetCircleOuterProfile(node));
            }
            else
            {
                UpdateRectProfile((vdRect)bounds, ViewModel.GetRectOuterProfile(node), node.Rotation);
            }
        }

        /// <summary>
        /// The OnDetailsChanged
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="PropertyChangedEventArgs"/></param>
        private void OnDetailsChanged(object? sender, PropertyChangedEventArgs e)
        {
            foreach (var node in ViewModel.Entities)
            {
                // Nodes without drawn entities are skipped, since GetEntities needs them to exist.
                if (IsEntityPresent(node))
                {
                    var nodeEntities = GetEntities(node);
                    var details = nodeEntities.Details;
                    PositionProperties(details, node, nodeEntities.Mark.InsertionPoint);
                }
            }

            Document?.RequestRedraw();
        }

        /// <summary>
        /// The PositionProperties
        /// </summary>
        /// <param name="texts">The texts<see cref="List{vdText}"/></param>
        /// <param name="item">The item<see cref="N"/></param>
        /// <param name="referenceLocation">The referenceLocation<see cref="gPoint"/></param>
        private void PositionProperties(List<vdText?> texts, N item, gPoint referenceLocation)
        {
            // Stacking starts one mark-text height plus a gap of 100 above the mark; each detail
            // then adds its own height plus 100. With a mark height of 250 and detail heights of
            // 200, details land at +350, +650, +950.
            var nxtY = ViewModel.NodeMarkLayer(item).TextProperties.Height + 100;
            foreach (var text in texts)
            {
                // Texts are assumed non-null here; a null entry in the list would throw.
                text!.InsertionPoint = new gPoint(referenceLocation.x, referenceLocation.y + nxtY,
                    item.GroundLevelMM);
                nxtY += text.Height + 100;
                text.Update();
            }
        }

        /// <summary>
        /// The OnEntityChanged
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="PropertyChangedEventArgs"/></param>
        protected override void OnEntityChanged(object? sender, PropertyChangedEventArgs e)
        {
            var node = (sender as N)!;
            var entities = GetEntities(node);
            if (e.PropertyName == "Position")
            {
                // The move uses the mark's current insertion point as the base, so every figure
                // shifts by the same delta as the mark rather than being rebuilt.
                var oldPosition = entities.Mark.InsertionPoint;
                var offset = NodeMarkPositionOffset(node);
                var selection = new vdSelection();
                selection.AddRange(new vdEntities(entities.Figures!.ToArray()));
                // Moving all figures in one selection keeps bounds, mark and details aligned with
                // each other.
                Document.CommandAction.CmdMove(selection,
                    oldPosition, //ptBase in command line
                    new gPoint(node.X + offset.X, node.Y + offset.Y, node.GroundLevelMM)); //ptDest in command line
            }
            else if (e.PropertyName == "Rotation")
            {
                // Queue this update to ensure that any parameter changes have taken place before updating.
                BeginInvokeIfRequired(() => UpdateHelper.QueueUpdate(node));

                // The node's rotation is in degrees; the text's is in radians, as UpdateText
                // sets it.
                entities.Mark.Rotation = XMath.Deg2Rad(node.Rotation);
                entities.Mark.Update();
            }
            else if (e.PropertyName == "GroundLevel")
            {
                // Queue this update to ensure that any parameter changes have taken place before updating.
                BeginInvokeIfRequired(() => UpdateHelper.QueueUpdate(node));
            }
            else if (e.PropertyName == "Mark")
            {
                entities.Mark.TextString = node.Mark;
                entities.Mark.Update();
                Document.RequestRedraw();
            }
            else if (e.PropertyName == "NodeMarkDisplay")
            {
                // Update text positions
                UpdateText(node, entities.Mark, ViewModel.NodeMarkLayer(node));
                entities.Mark.Update();
                // Details take their placement from UpdateText first, then are restacked beneath
                // the mark; doing the restack first would be overwritten.
                foreach (var t in entities.Details)
                {
                    UpdateText(node, t!, ViewModel.NodeDetailsLayer(node));
                    t!.Update();
                }
                // Position the properties appropriately
                PositionProperties(entities.Details, node, entities.Mark.InsertionPoint);
                Document.RequestRedraw();
            }
        }
    }
}
