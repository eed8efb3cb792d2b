/*
 * Adds a node to the network, splitting an edge when the node lands on one. Execute asks edge
 * detection for an edge near the node's position and walks that edge's segments to find the one
 * the node lies on. It then queues these steps as one batch under the node monitor: add the node,
 * delete the old edge, and add two new edges that meet at the node. With no such edge it only adds
 * the node. The built action is kept in _action, and Undo and Redo pass through to it; subclasses
 * can add steps through ConfigureNode and OnEdgeSplit.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Actions;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Networks.Actions
{
    public class AddNodeAction<E, N> : IAction
        where E : class, IEdge<N>
        where N : INode
    {
        public delegate AddNodeAction<E, N> Factory(INetworkContainer<E, N> project, N node, EdgeDetection<E> edgeDetection,
        double tolerance, PrefixedNumericMarkGenerator markGenerator, IEdgeFactory<E, N> edgeFactory);

        private readonly INetworkContainer<E, N> _project;
        private readonly double _tolerance;
        /// <summary>
        /// Built by the first Execute and reused by Undo and Redo; it stays null until Execute
        /// runs, so those calls do nothing before then.
        /// </summary>
        private IAction _action;
        private readonly PrefixedNumericMarkGenerator _markGenerator;
        private readonly EdgeDetection<E> _drainDetection;
        private readonly IEdgeFactory<E, N> _edgeFactory;

        public N Entity { get; }

        public AddNodeAction(INetworkContainer<E, N> project, N node, EdgeDetection<E> edgeDetection, double tolerance,
        PrefixedNumericMarkGenerator markGenerator, IEdgeFactory<E, N> edgeFactory)
        {
            _project = project;
            Entity = node;
            _tolerance = tolerance;
            _markGenerator = markGenerator;
            _drainDetection = edgeDetection;
            _edgeFactory = edgeFactory;
        }

        public void Execute()
        {
            // The detection tolerance comes from the caller and decides whether any edge is hit; a
            // null result skips the split and only the node is added.
            var intersectedDrain = _drainDetection.EntityAt(Entity.Position, _tolerance);
            if (intersectedDrain != null)
            {
                // Each consecutive pair of points makes one segment, so an edge with n points
                // gives n - 1 segments, checked in order from the first point.
                var simpleLines = EnumerableExtensions.Pairwise(intersectedDrain.Points, (p1, p2) => new LineD(p1, p2));
                var index = 0;
                double alongLayout = 0;
                // Applies to the segment parameter, not to distance, so a node just past either
                // end of a segment still counts as lying on it.
                var tolerance = 0.0001;
                foreach (var mPlineVertex in simpleLines)
                {
                    // The result is read as a fraction of the segment, 0 at its start and 1 at its
                    // end, as the multiplication by Length below shows.
                    var position = mPlineVertex.MapPointToLinePos(Entity.Position);
                    if (position < 0 - tolerance || position > 1 + tolerance)
                    {
                        // Segments before the one holding the node add their full length, and
                        // index counts how many were passed.
                        index++;
                        alongLayout += mPlineVertex.Length;
                    }
                    else
                    {
                        // Gives the distance along the edge to the node; with segments of length 5
                        // and 10 and the node at 0.4 on the second, this is 5 + 0.4 * 10 = 9.
                        alongLayout += position * mPlineVertex.Length;
                        ConfigureNode(intersectedDrain, Entity, alongLayout);

                        // The batch runs in this order: add the node, delete the old edge, add the
                        // first part, add the second part, then any subclass steps.
                        var actions = new List<IAction>();
                        // add node
                        actions.Add(new AddEntityAction<N>(_project.NetworkNodes, Entity));
                        actions.Add(new DeleteEntityAction<E>(_project.NetworkEdges, intersectedDrain));

                        // split the drain at the node
                        var firstPipePoints = intersectedDrain.IntermediatePoints.Take(index).ToList();
                        var firstPipe = InitDrain(intersectedDrain.From, firstPipePoints, Entity, actions, _markGenerator);

                        var secondPipePoints = intersectedDrain.IntermediatePoints.Skip(index).ToList();
                        // The second part starts at the new node and keeps the rest of the
                        // intermediate points and the old end node.
                        var secondPipe = InitDrain(Entity, secondPipePoints, intersectedDrain.To, actions, _markGenerator);

                        // Subclasses get the old edge and both new edges and may add steps to the
                        // same batch.
                        actions.AddRange(OnEdgeSplit(intersectedDrain, firstPipe, secondPipe));

                        // If no segment contains the node, this line is never reached and the
                        // node is added on its own below.
                        _action = new BatchUpdateMonitorAction<N>(_project.NodeMonitor, actions);
                        // Only the first matching segment is used, so a node near a shared vertex
                        // splits at the earlier segment.
                        break;
                    }
                }
            }

            if (_action == null)
            {
                _action = new AddEntityAction<N>(_project.NetworkNodes, Entity);
            }

            _action?.Execute();
        }

        /// <summary>
        /// Hook for extra steps when an edge is split; by default it adds none.
        /// </summary>
        protected virtual IEnumerable<IAction> OnEdgeSplit(E original, E first, E second)
        {
            yield break;
        }

        /// <summary>
        /// Called before any step is queued, with the node's distance along the edge; by default it
        /// does nothing.
        /// </summary>
        protected virtual void ConfigureNode(E drain, N node, double lengthOnDrain)
        {

        }

        /// <summary>
        /// Creates the edge with a new mark from the generator and only queues its add, so the edge
        /// joins the project when the batch runs.
        /// </summary>
        private E InitDrain(N startNode, List<PointD> intermediates, N endNode, List<IAction> actions, PrefixedNumericMarkGenerator markGenerator)
        {
            var newEdge = _edgeFactory.Create(startNode, endNode, intermediates, markGenerator.Generate());

            actions.Add(new AddEntityAction<E>(_project.NetworkEdges, newEdge));

            return newEdge;
        }

        public void Undo()
        {
            _action?.Undo();
        }

        public void Redo()
        {
            _action?.Redo();
        }
    }
}
