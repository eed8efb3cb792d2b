/*
 * Reports as errors the nodes that are not the From or To of any edge, and offers to delete them.
 * A private asynchronous calculation computes the set difference and is handed to the
 * NodeAsyncVerification base together with the monitor and the node name. UpdateOutput turns the
 * resulting list into one output per node.
 */
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;
using System.Collections.Generic;
using System.Linq;


namespace DALSARIO.Networks.Verification
{
    public class OrphanNodeVerification<E,N>(
        NodeMonitor<N> monitor,
        IObservableList<E> edges,
        IObservableList<N> nodes,
        IEntityDisplayFactory<N> displayFac,
        string nodeName,BackgroundTasksManager backgroundTasksManager) : NodeAsyncVerification<N, List<N>>(monitor, nodeName,
            new OrphanNodeAsyncCalculation(edges, nodes, "Orphan node verification", backgroundTasksManager))
        where E: IEdge<N>
        where N: class,INode
    {
        private readonly IEntityDisplayFactory<N> _displayFactory = displayFac;

        protected override void UpdateOutput(List<N> calcValue)
        {
            foreach (N nodeOnEdge in calcValue)
            {
                AddOutput(new VerificationOutput(
                    $"Node {nodeOnEdge.Mark} is not connected to any {NodeName}.",
                    VerificationOutput.Level.Error,
                    _displayFactory.Create(nodeOnEdge),
                    $"do you want to delete {nodeOnEdge.Mark}?"));
            }
        }
        
        
        private class OrphanNodeAsyncCalculation : AsyncCalculation<List<N>>
        {
            public OrphanNodeAsyncCalculation(IObservableList<E> edges, IObservableList<N> nodes,
                string description, BackgroundTasksManager manager) :
                base(description, manager)
            {
                Edges = edges;
                Nodes = nodes;
            }

            private IObservableList<E> Edges { get; }
            private IObservableList<N> Nodes { get; }


            protected override List<N> Calculate(CalculationContext context)
            {
                // Copying Nodes into a set drops duplicates, so a node listed twice is reported at
                // most once; membership uses N's default equality.
                HashSet<N> nodes = new(Nodes);
                HashSet<N> edgeNodes = [];
                foreach (E edge in Edges)
                {
                    edgeNodes.Add(edge.From);
                    edgeNodes.Add(edge.To);
                }
                // Example: nodes A, B and C with a single edge A→B leave [C]. With no edges every
                // distinct node is returned, and with no nodes the list is empty.
                return nodes.Except(edgeNodes).ToList();
            }
        }
    }
}
