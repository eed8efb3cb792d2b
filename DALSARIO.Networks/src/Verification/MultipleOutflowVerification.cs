/*
 * Warns for each node that is the From end of more than one drain. InvalidNodes is recomputed from
 * Drains and Nodes, and its Delegator attributes list the lists' items and each drain's From as
 * its sources. When InvalidNodes changes, OnMyPropertyChanged clears all outputs and adds one
 * warning per invalid node, naming its outflows.
 */
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Networks.Data;
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.Networks.Verification
{
    public class MultipleOutflowVerification<E, N> : VerificationBase
      where E : IEdge<N>     //Drains
      where N : class, INode //Nodes
    {
        private IObservableList<E> Drains { get; }
        private IObservableList<N> Nodes { get; }

        private readonly IEntityDisplayFactory<N> _displayFac;
        private readonly string _entitiesName;

        public MultipleOutflowVerification(IObservableList<E> drains, IObservableList<N> nodes, IEntityDisplayFactory<N> displayFac, string entitiesName)
        {
            _entitiesName = entitiesName;
            _displayFac = displayFac;
            Drains = drains;
            RaisePropertyChanged(nameof(Drains));
            Nodes = nodes;
            RaisePropertyChanged(nameof(Nodes));
        }

        private IEnumerable<E> GetOutflows(INode node)
        {
            // On these interface and generic types, == has no overload, so this is reference
            // equality on the node.
            return Drains.Where(d => d.From == node);
        }

        #region Invalid Nodes

        [Delegator(nameof(Drains), "**items**", nameof(IEdge<N>.From))]
        [Delegator(nameof(Nodes), "**items**")]
        private IEnumerable<N> InvalidNodes => Nodes?.Where(n => GetOutflows(n).Count() > 1) ?? Enumerable.Empty<N>();

        #endregion

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(InvalidNodes))
            {
                ClearOutputs();
                foreach (var node in InvalidNodes)
                {
                    var outflows = GetOutflows(node).ToArray();
                    // Joins all but the last mark with commas and appends "and" before the last
                    // one. With marks A, B and C and an _entitiesName of "Pipes", this gives
                    // "Pipes A, B and C". InvalidNodes guarantees at least two outflows, so
                    // outflows[Length - 1] exists.
                    var outflowsText =
                      $"{_entitiesName} {string.Join(", ", outflows.Take(outflows.Length - 1).Select(o => o.Mark))} and {outflows[outflows.Length - 1].Mark}";
                    AddOutput(new VerificationOutput($"Node {node.Mark} has multiple outflows: {outflowsText}",
                      VerificationOutput.Level.Warning, _displayFac.Create(node),
                      $"make sure node {node.Mark} has only one outflow"));
                }
            }
        }
    }
}
