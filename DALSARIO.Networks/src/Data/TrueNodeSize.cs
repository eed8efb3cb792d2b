/*
 * Base for node size lookups. The constructor builds a map from each node to its connected edges
 * once. The public INode overloads cast the node and pass its edge list to the subclass's inner
 * and outer size calculations.
 */
using DALSARIO.Networks.Data.Algorithms;
using DALSARIO.Networks.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Networks.Data
{
    public abstract class TrueNodeSize<N, E> : INodeSizeHelper where N : INode where E : IEdge<N>
    {
        public Dictionary<N, List<E>> NodeConnection { get; }

        protected TrueNodeSize(IEnumerable<E> drains)
        {
            NodeConnection = NetworkAnalysis<N, E>.CreateNodeConnection(drains.ToList());
        }

        public double GetInnerSize(INode node)
        {
            // The cast throws when the node is not of type N. The dictionary indexer throws when
            // the node is not a key of the map built at construction.
            return GetInnerSize(NodeConnection[(N)node]);
        }

        public double GetOuterSize(INode node)
        {
            return GetOuterSize(NodeConnection[(N)node]);
        }

        protected abstract double GetInnerSize(List<E> connectedEdges);

        protected abstract double GetOuterSize(List<E> connectedEdges);

        public abstract event EventHandler SizeChanged;
    }
}
