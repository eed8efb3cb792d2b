/*
 * Builds undoable actions that copy another network container's edges, and the nodes those edges
 * connect, into this creator's network. Import passes the other project's edges to AddEdges, which
 * returns a node-add action followed by an edge-add action, so that each edge's From and To nodes
 * are already in the network when the edge action runs.
 */
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.VM.Actions;
using DALSARIO.Networks.Data;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Networks.Import
{
    /// <summary>
    /// Used to determine the import actions for PipeNetworkProject, producing actions for adding edges and nodes to the current
    /// project
    /// </summary>
    public abstract class ImportProjectActionCreator<E,N> where E : class, IEdge<N> where N : class, INode
    {

        protected readonly INetworkContainer<E,N> Network;

        protected ImportProjectActionCreator(INetworkContainer<E,N> network)
        {
            this.Network = network;
        }


        private List<IAction> AddEdges(IEnumerable<E> edges)
        {
            List<IAction> list = new List<IAction>();
            // Collects both end nodes of every edge and removes repeats, so shared junctions are
            // added once. For example, edges A→B and B→C yield A, B and C.
            IEnumerable<N> nodes = edges.SelectMany(e => new[] { e.From, e.To }).Distinct();
            list.Add(new AddEntitiesAction<N>(Network.NetworkNodes, nodes));
            list.Add(new AddEntitiesAction<E>(Network.NetworkEdges, edges));
            return list;
        }


        public virtual List<IAction> Import(INetworkContainer<E, N> anotherPrj)
        {
            return AddEdges(anotherPrj.NetworkEdges);
        }




    }
}
