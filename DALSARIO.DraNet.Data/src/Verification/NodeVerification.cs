/*
 * Presents node checks as one IVerification, currently a CompositeVerification holding only a
 * ground level check. Outputs, IsComputing, OutputsChanged and Dispose all pass through to that
 * composite. Each output is wrapped by a factory so that it names its node.
 */
using DALSARIO.DraNet.Data.Parameters;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.MiTS.Common.Data.Verification;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.DraNet.Data.Verification
{
    /// <summary>
    /// Verification for <see cref="Node"/>
    /// </summary>
    [ObservableObject.Mixin]
    public class NodeVerification : ObservableObject, IVerification
    {
        public event EventHandler OutputsChanged
        {
            // Handlers are attached directly to the composite's event and are not re-raised by
            // this object.
            add => Verifications.OutputsChanged+=value;
            remove => Verifications.OutputsChanged -= value;
        }

        /// <summary>
        /// Each output is wrapped on every enumeration and is labelled with the "Node [{0}]"
        /// format.
        /// </summary>
        public IEnumerable<IVerificationOutput> Outputs => Verifications.Outputs.Select(_factory.Wrap);
        public GroundLevelVerification GroundLevelVerification { get; }

        [ObservableObject.Delegator(nameof(Verifications), nameof(IVerification.IsComputing))]
        public bool IsComputing => Verifications.IsComputing;

        private CompositeVerification Verifications { get; }

        private readonly EntityVerificationOutputFactory<INode> _factory;

        public NodeVerification(INode node, IEntityDisplayFactory<INode> displayFac)
        {
            _factory = new EntityVerificationOutputFactory<INode>(node, displayFac) { Format = "Node [{0}]" };
            GroundLevelVerification = new GroundLevelVerification(node);
            // The composite owns the ground level check and disposes it together with itself in
            // Dispose.
            Verifications = new CompositeVerification(new[] { GroundLevelVerification });
        }

        public void Dispose() => Verifications.Dispose();
    }
}
