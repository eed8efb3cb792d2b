/*
 * Moves one node to a point picked relative to its current position. Profile, NeighbouringEdges
 * and the layer members are read from the project on every access, so they reflect the node's
 * state at the moment they are asked. Execute makes a single request and calls MoveNode unless it
 * is cancelled.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.UI.SF.Input;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.InputModes;

namespace DALSARIO.Networks.InputTools
{
    public class NodeMoveAction<N, E> : BaseInputAction
        where N : class, INode
        where E : class, IEdge<N>
    {
        private readonly NodeInputVM<N, E> _project;

        public N Node { get; }

        public RectangleD Profile => _project.GetProfile(Node);

        public IEnumerable<E> NeighbouringEdges => _project.GetNeighbouringEdges(Node);

        public ILayer NodeLayer(N node) => _project.NodeLayer(node);
        public ILayer DrainLayer => _project.DrainLayer;

        public NodeMoveAction(N node, NodeInputVM<N, E> project, IUserInputProvider inputProvider)
            : base(inputProvider)
        {
            _project = project;
            Node = node;
        }

        public override void Execute()
        {
            var point = InputProvider.GetRefPoint(Node.Position, true);

            if (point == null)
            {
                return;
            }

            _project.MoveNode(Node, point.Value);
        }
    }
}
