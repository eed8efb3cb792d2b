/*
 * Combines the checks for one node behind IVerification, currently only the ground level check,
 * held in a CompositeVerification. Outputs, IsComputing, OutputsChanged and Dispose are all passed
 * through to that composite. Each output is wrapped so it refers to the node, formatted as "Node
 * [{0}]".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.SewNet.Data.Entities;

namespace DALSARIO.SewNet.Data.Verification
{
    /// <summary>
    /// Combined constraint checking for a node
    /// </summary>
    public class NodeVerification : ObservableObject, IVerification
    {
        private readonly EntityVerificationOutputFactory<Node> _factory;

        public GroundLevelVerification GroundLevelVerification { get; }
        private CompositeVerification Verifications { get; }

        public NodeVerification(Node node, IEntityDisplayFactory<Node> displayFac)
        {
            _factory = new EntityVerificationOutputFactory<Node>(node, displayFac)
            {
                Format = "Node [{0}]"
            };
            GroundLevelVerification = new GroundLevelVerification(node);
            RaisePropertyChanged(nameof(GroundLevelVerification));

            Verifications = new CompositeVerification(GroundLevelVerification);
            RaisePropertyChanged(nameof(Verifications));
        }

        /// <summary>
        /// Wrapping happens lazily on each enumeration, so every read yields fresh wrapper objects.
        /// </summary>
        public IEnumerable<IVerificationOutput> Outputs => Verifications.Outputs.Select(_factory.Wrap);

        [Delegator(nameof(Verifications), nameof(Verifications.IsComputing))]
        public bool IsComputing => Verifications.IsComputing;
        public event EventHandler OutputsChanged
        {
            // Handlers are attached straight to the composite, so they fire whenever any inner
            // check changes its outputs.
            add => Verifications.OutputsChanged += value;
            remove => Verifications.OutputsChanged -= value;
        }
        public void Dispose()
        {
            Verifications.Dispose();
        }
    }
}
