/*
 * Reports an error when an edge starts and ends at the same node. The Delegator attributes name
 * the edge's From and To as sources of IsDuplicate. The override clears earlier outputs and
 * re-adds the error whenever IsDuplicate is reported as changed.
 */
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Networks.Data;

namespace DALSARIO.Networks.Verification
{
    public class DuplicateNodeVerification<E, N> : VerificationBase where E : IEdge<N> where N : class, INode
    {
        private E Edge { get; }

        public DuplicateNodeVerification(E edge)
        {
            Edge = edge;
            RaisePropertyChanged(nameof(Edge));
        }

        [Delegator(nameof(Edge), nameof(Edge.From))]
        [Delegator(nameof(Edge), nameof(Edge.To))]
        private bool IsDuplicate => Edge.From == Edge.To;

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(IsDuplicate))
            {
                // Outputs are cleared first, so an edge whose nodes now differ loses its old
                // error.
                ClearOutputs();
                if (IsDuplicate)
                {
                    AddOutput(new VerificationOutput("Start- and end-nodes must be different.", VerificationOutput.Level.Error,
                        null, "remove this edge"));                    
                }
            }
        }
    }
}
