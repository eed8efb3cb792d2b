/*
 * Finds pipe type pairs used by pipes that have IterateDimension set and reports each pair as an
 * error. It collects the distinct pipe types of the iterating pipes, and GetDistinctList turns
 * them into the pairs. The Delegator attributes tie recomputation to changes in Edges, its items,
 * and each item's PipeType or IterateDimension. On every recomputation all outputs are replaced
 * with one DifferentDiameterSet per pair.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.LoopWin.Data.Parameters;
using DALSARIO.Library.Mvvm;
using System;

namespace DALSARIO.LoopWin.Data.Verification
{
    public partial class PipeDiameterIterateVerification : VerificationBase
    {
        private readonly Parameters.Parameters _parameter;
        private readonly IEntityDisplayFactory<IEnumerable<Pipe>> _displayFac;
        public PipeDiameterIterateVerification(IObservableList<Pipe> edges, Parameters.Parameters parameters, IEntityDisplayFactory<IEnumerable<Pipe>> displayFac)
        {
            _parameter = parameters;
            _displayFac = displayFac;

            Edges = edges;
            RaisePropertyChanged(nameof(Edges));
        }

        private IObservableList<Pipe> Edges { get; }

        #region Iterate Diameters
        /// <summary>
        /// The HashSet removes repeated types. For example, iterating pipes of types A, A and B
        /// give {A, B}.
        /// </summary>
        private HashSet<PipeType> DifferentPipeTypes(List<Pipe> edges)
        {
            var diameterSets = new HashSet<PipeType>();
            foreach (var edg in edges)
            {
                diameterSets.Add(edg.PipeType);
            }
            return diameterSets;
          
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            // Outputs are cleared and rebuilt in full each time the pair list is recomputed.
            if (args.PropertyName == nameof(DifferentIterateDiameterSet))
            {
                ClearOutputs();
                foreach (var diff in DifferentIterateDiameterSet)
                {
                    AddOutput(new DifferentDiameterSet(diff, Edges, _displayFac));
                }
            }
        }

        [Delegator(nameof(Edges), "**items**")]
        [Delegator(nameof(Edges), "**items**", nameof(Pipe.PipeType))]
        [Delegator(nameof(Edges), "**items**", nameof(Pipe.IterateDimension))]
        private List<Tuple<PipeType, PipeType>> DifferentIterateDiameterSet
        {
            get
            {
                if (Edges is null) return null;
                var MeshIterateEdges = Edges.Where(edg => edg.IterateDimension).ToList();
                // When no pipe iterates, the result is an empty list, so no outputs remain.
                if (MeshIterateEdges.Count == 0) return new List<Tuple<PipeType, PipeType>>();
                var diameterSets = DifferentPipeTypes(MeshIterateEdges);
                return GetDistinctList(diameterSets.ToList());
            }
        }
        #endregion
        /// <summary>
        /// One error per pair. It highlights every iterating pipe whose PipeType.Type equals either
        /// type of the pair, so pipes are matched by their Type value, not by the PipeType
        /// instance.
        /// </summary>
        internal class DifferentDiameterSet : VerificationOutput
        {
            public DifferentDiameterSet(Tuple<PipeType, PipeType> diff, IObservableList<Pipe> Edges, IEntityDisplayFactory<IEnumerable<Pipe>> _displayFac) :
               base($"Pipe Type {diff.Item1.Type} and Pipe Type {diff.Item2.Type} has different diameter sets and there are being used in different pipe iteration",
                    VerificationOutput.Level.Error, _displayFac.Create(Edges.Where(edg => edg.IterateDimension && (edg.PipeType.Type == diff.Item1.Type || edg.PipeType.Type == diff.Item2.Type))),
                    $"Make sure that {diff.Item1.Type} and Pipe Type {diff.Item2.Type} have exactly the same diameter sets, or make sure that the related pipe iterate is set to No")
            { }
        }
    }
}
