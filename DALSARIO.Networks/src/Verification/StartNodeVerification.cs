/*
 * Reports, for each group of edges, a missing start node and a missing end node as separate
 * outputs at a configurable level, which defaults to Error. Groups applies Adaptors.GroupEdges to
 * a snapshot of Drains. Its attributes link it to each drain's From and To, so the Groups notice
 * handled in OnMyPropertyChanged rebuilds all outputs. MissingStartNodes and MissingEndNodes each
 * read Groups again, so grouping and the connection analysis run once for each of them on every
 * rebuild.
 */
using DALSARIO.Networks.Data;
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.NodeBranchCompute.Boost;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Networks.Verification
{
    public class StartNodeVerification<E, N> : VerificationBase where E : IEdge<N> where N : INode
    {
        private readonly VerificationOutput.Level _verificationLevel;
        private readonly IEntityDisplayFactory<IEnumerable<E>> _displayFac;

        private IObservableList<E> Drains { get; }

        public StartNodeVerification(IObservableList<E> drains, IEntityDisplayFactory<IEnumerable<E>> displayFac,VerificationOutput.Level verificationLevel = VerificationOutput.Level.Error)
        {
            _displayFac = displayFac;
            Drains = drains;
            RaisePropertyChanged(nameof(Drains));
            _verificationLevel = verificationLevel;
        }

        [ObservableObject.Delegator(nameof(Drains), "**items**", nameof(IEdge<N>.From))]
        [ObservableObject.Delegator(nameof(Drains), "**items**", nameof(IEdge<N>.To))]
        private IEnumerable<List<E>> Groups => Adaptors<N, E>.GroupEdges(Drains.ToList());

        private IEnumerable<IEnumerable<E>> MissingStartNodes
        {
            get
            {
                foreach (List<E> FreeDrains in Groups)
                {
                    // A group counts as having a start node when some entry from ComputeConnection
                    // has every item's StartNode equal to its key; All is true on an empty
                    // sequence, so an entry with no items also passes.
                    if (NodeAnalysis<N, E>.ComputeConnection(FreeDrains).Where(nodeCon => nodeCon.Value.All(n => n.StartNode.Equals(nodeCon.Key))).Any())
                    {
                        continue;
                    }
                    // Yields a lazy Select over the group's list rather than the List itself.
                    yield return FreeDrains.Select(d =>d);
                }
            }
        }
        private IEnumerable<IEnumerable<E>> MissingEndNodes
        {
            get
            {
                foreach (List<E> FreeDrains in Groups)
                {
                    // Same rule as MissingStartNodes, with EndNode in place of StartNode.
                    if (NodeAnalysis<N, E>.ComputeConnection(FreeDrains).Where(nodeCon => nodeCon.Value.All(n => n.EndNode.Equals(nodeCon.Key))).Any())
                    {
                        continue;
                    }
                    yield return FreeDrains.Select(d => d);
                }
            }
        }

        protected override void OnMyPropertyChanged(object sender,System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName== nameof(Groups))
            {
                // Start-node outputs are added before end-node outputs, so a group lacking both
                // appears twice, first for the start node.
                ClearOutputs();
                foreach (IEnumerable<E> group in MissingStartNodes)
                {
                    AddOutput(new VerificationOutput("Network has no start node.", 
                        _verificationLevel, 
                        _displayFac.Create(group),
                        "define a start node"));
                }
                foreach (IEnumerable<E> group in MissingEndNodes)
                {
                    AddOutput(new VerificationOutput("Network has no end node.",
                        _verificationLevel,
                        _displayFac.Create(group),
                        "define an end node"));
                }
            }
        }
    }
}
