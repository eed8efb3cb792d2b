/*
 * Warns about each pair of nodes that sit closer together than the minimum spacing. Update
 * rebuilds the outputs on construction, on each NetworkChanged event from the node monitor, and
 * when a ClosePairs change notice arrives. That notice is linked to MinNodeSpacing by an
 * attribute. ClosePairs is a lazy iterator, so each Update rescans the monitor's current
 * AllEntities.
 */
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;
using System.Collections.Generic;
using System;
using DALSARIO.MiTS.Common.Data.Verification;
using System.ComponentModel;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.Networks.Verification
{
    public class NodesVerification<N> : VerificationBase  where N: INode
    {
        private readonly IEntityDisplayFactory<IEnumerable<N>> _displayFac;
        private  NodeMonitor<N> NodeMonitor { get; }
        private IInputLimit Params { get; }
        public NodesVerification(NodeMonitor<N> nodeMonitor, IInputLimit param, IEntityDisplayFactory<IEnumerable<N>> displayFac)
        {
            _displayFac = displayFac;
            NodeMonitor = nodeMonitor;
            NodeMonitor.NetworkChanged += OnNetworkChanged;
            // Runs before Params is assigned, so the null guard in ClosePairs makes this first
            // pass only clear outputs.
            Update();
            Params = param;
            RaisePropertyChanged(nameof(Params));
        }

        private void OnNetworkChanged(object sender, EventArgs e)
        {
            Update();
        }

        private void Update()
        {
            ClearOutputs();
            foreach (Tuple<N,N> nodeOnEdge in ClosePairs)
            {
                AddOutput(new VerificationOutput(
                    $"Nodes {nodeOnEdge.Item1.Mark} and {nodeOnEdge.Item2.Mark} are very close to each other.",
                    VerificationOutput.Level.Warning,
                    _displayFac.Create([nodeOnEdge.Item1, nodeOnEdge.Item2]),string.Empty));
            }
        }

        [ObservableObject.Delegator(nameof(Params), nameof(IInputLimit.MinNodeSpacing))]
        private IEnumerable<Tuple<N,N>> ClosePairs
        {
            get
            {
                if (Params ==null)
                {
                    yield break;
                }
                for (int i = 0; i < NodeMonitor.AllEntities.Count; i++)
                {
                    N node = NodeMonitor.AllEntities[i];
                    PointD p1 = node.Position;
                    // Starting j at i + 1 compares each unordered pair once and never a node with
                    // itself: three nodes give (0,1), (0,2) and (1,2).
                    for (int j = i + 1; j < NodeMonitor.AllEntities.Count; j++)
                    {

                        // Strict comparison against MinNodeSpacing scaled by 1000; while that
                        // value is positive, nodes at identical positions (distance 0) are
                        // reported.
                        if (p1.Distance(NodeMonitor.AllEntities[j].Position) < Params.MinNodeSpacing*1000)
                        {
                            yield return Tuple.Create(NodeMonitor.AllEntities[i], NodeMonitor.AllEntities[j]);
                        }
                    }
                }
            }
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(ClosePairs))
            {
                Update();
            }
        }
    }
}
