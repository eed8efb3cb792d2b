/*
 * Verification for one drain node that currently contains only the ground level check. It wraps
 * that check in a CompositeVerification. It exposes the composite's outputs passed through a
 * factory that labels them "Node [...]". IsComputing, OutputsChanged and Dispose are forwarded to
 * the composite.
 */
using DALSARIO.DraNet.Data;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Verification;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Data.Verification
{
    public class NodeVerification : ObservableObject, IVerification
    {
        private readonly EntityVerificationOutputFactory<DrainNode> _factory;

        public GroundLevelVerification GroundVerification { get; }
        private CompositeVerification Verifications { get; }

        /// <summary>
        /// The display factory serves both the output factory and GroundLevelVerification, and the
        /// composite is built only after GroundVerification exists.
        /// </summary>
        public NodeVerification(DrainNode node, IEntityDisplayFactory<INode> displayFac, IActionMonitor actionMonitor)
        {
            _factory = new EntityVerificationOutputFactory<DrainNode>(node, displayFac)
            {
                Format = "Node [{0}]"
            };

            GroundVerification = new GroundLevelVerification(node, displayFac, actionMonitor);
            RaisePropertyChanged(nameof(GroundVerification));
            Verifications = new CompositeVerification(new[]
            {
                GroundVerification
            });
            RaisePropertyChanged(nameof(Verifications));
        }

        /// <summary>
        /// Evaluated lazily, so each enumeration wraps the composite's current outputs again.
        /// </summary>
        public IEnumerable<IVerificationOutput> Outputs =>
            from s in Verifications.Outputs
            select _factory.Wrap(s);

        [Delegator(nameof(Verifications), nameof(Verifications.IsComputing))]
        public bool IsComputing => Verifications.IsComputing;
        /// <summary>
        /// Handlers are attached straight to the composite, so they fire when its outputs change.
        /// </summary>
        public event EventHandler OutputsChanged
        {
            add => Verifications.OutputsChanged += value;
            remove => Verifications.OutputsChanged -= value;
        }

        /// <summary>
        /// Only the composite is disposed here.
        /// </summary>
        public void Dispose()
        {
            Verifications.Dispose();
        }
    }
}
