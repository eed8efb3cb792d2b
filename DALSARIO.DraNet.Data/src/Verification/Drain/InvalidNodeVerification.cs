/*
 * Flags a drain whose From or To node is no longer in the project's node collection. The check
 * runs once in the constructor and again on every NetworkChanged event from the project's network
 * monitor.
 */
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Verification;
using System;
using System.ComponentModel;

namespace DALSARIO.DraNet.Data.Verification.Drain
{
    public class InvalidNodeVerification : VerificationBase
    {
        public Data.Drain Edge { get; }
        private ObservableCollectionEx<INode> Nodes { get; }

        public InvalidNodeVerification(Data.Drain edge, IDrainProject project)
        {
            Edge = edge;
            // Holds the project's collection itself, so added and removed nodes are seen the next
            // time IsInvalid is read.
            this.Nodes = project.Nodes;
            RaisePropertyChanged(nameof(Edge));

            project.NetworkMonitor.NetworkChanged += OnNetworkChanged;
            // Raised at once, so a drain built with a missing endpoint is reported without waiting
            // for a network change.
            RaisePropertyChanged(nameof(IsInvalid));
        }
        private void OnNetworkChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(IsInvalid));
        }

        private bool IsInvalid
        {
            get
            {
                return !Nodes.Contains(Edge.From) || !Nodes.Contains(Edge.To);
            }
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            if (args.PropertyName == nameof(IsInvalid))
            {
                // Cleared on each evaluation, so the error disappears once both nodes are present
                // again.
                ClearOutputs();
                if (IsInvalid)
                {
                    AddOutput(new VerificationOutput(
                        "Drain contains an invalid node.",
                        VerificationOutput.Level.Error,
                        suggestion: "Delete and reinput the drain"
                    ), true);
                }
            }
        }
    }
}
