/*
 * Warns about fixed-head nodes that have more than one pipe attached, one warning per node.
 * MultiTapNodes scans the node list for nodes with IsFixHead set and counts the pipes whose From
 * or To is that node. The change handler turns each node it returns into a separate warning. Its
 * Delegator attributes name the node list and the pipes' From and To.
 */
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Verification;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.LoopWin.Data.Verification
{
    public class MultipleTappingLineVerification : VerificationBase
    {
        private readonly IEntityDisplayFactory<INode> _diplayFac;

        private IObservableList<Pipe> Edges { get; }
        private IObservableList<INode> Nodes { get; }

        public MultipleTappingLineVerification(IObservableList<Pipe> edges, IObservableList<INode> nodes, IEntityDisplayFactory<INode> displayFac)
        {
            this._diplayFac = displayFac;
            Edges = edges;
            RaisePropertyChanged(nameof(Edges));

            Nodes = nodes;
            RaisePropertyChanged(nameof(Nodes));
        }

        [Delegator(nameof(Edges), Delegator.Many, nameof(Pipe.From))]
        [Delegator(nameof(Edges), Delegator.Many, nameof(Pipe.To))]
        [Delegator(nameof(Nodes), Delegator.Many)]
        private IEnumerable<INode> MultiTapNodes
        {
            get
            {
                // A null node list yields no nodes, so the handler only clears the outputs.
                if (Nodes == null)
                {
                    return new List<INode>();
                }
                var tappingNodes = new List<INode>();
                foreach (var tapPoint in Nodes?.Where(n => n.IsFixHead))
                {
                    // A pipe counts once even if both of its ends are this node. Two pipes ending
                    // at the node give 2, so the node is reported. One pipe gives 1, so it is not.
                    if(Edges.Count(pipe => pipe.From == tapPoint || pipe.To == tapPoint) > 1)
                    {
                        tappingNodes.Add(tapPoint);
                    }
                }
                return tappingNodes;
            }
        }

        protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if(args.PropertyName == nameof(MultiTapNodes))
            {
                // Outputs are rebuilt from scratch on each notification, so a node's warning
                // disappears once it has a single pipe.
                this.ClearOutputs();
                foreach(var node in MultiTapNodes)
                {
                    this.AddOutput(new VerificationOutput("Tapping Node " + node.Mark + " has multiple pipes connect to it", VerificationOutput.Level.Warning,
                                   _diplayFac.Create(node), "Make sure only one pipe connect to tapping node " + node.Mark + ", or define a one dummy pipe that begins at " + node.Mark + " and let the multipe pipe connection at this pipe end"));
                }
            }
        }
    }
}
