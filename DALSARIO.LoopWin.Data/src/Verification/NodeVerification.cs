/*
 * Combines the ground level, water demand and water demand input checks for one node into a
 * CompositeVerification. Every output of the composite is wrapped by a factory bound to this node,
 * and IsComputing and OutputsChanged are forwarded to the composite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.LoopWin.Data.Verification
{
    public class NodeVerification : ObservableObject, IVerification
    {
        private readonly EntityVerificationOutputFactory<INode> _factory;

        public GroundLevelVerification GroundLevelVerification { get; }
        public WaterDemandVerification WaterDemandVerification { get; }
        public WaterDemandInputVerification WaterDemandInputVerification { get; }

        private CompositeVerification Verifications { get; }

        public NodeVerification(INode node, IEntityDisplayFactory<INode> displayFac)
        {
            // The factory wraps each output for this node, and Format is the template it is given.
            _factory = new EntityVerificationOutputFactory<INode>(node, displayFac) { Format  = "Node [{0}]" };
            GroundLevelVerification = new GroundLevelVerification(node, displayFac);
            RaisePropertyChanged(nameof(GroundLevelVerification));
            WaterDemandVerification = new WaterDemandVerification(node, displayFac);
            RaisePropertyChanged(nameof(WaterDemandVerification));
            WaterDemandInputVerification = new WaterDemandInputVerification(node, displayFac);
            RaisePropertyChanged(nameof(WaterDemandInputVerification));
            Verifications = new CompositeVerification(GroundLevelVerification, WaterDemandVerification, WaterDemandInputVerification);
            RaisePropertyChanged(nameof(Verifications));
        }

        public IEnumerable<IVerificationOutput> Outputs => Verifications.Outputs.Select(_factory.Wrap);

        [Delegator(nameof(Verifications), nameof(CompositeVerification.IsComputing))]
        public bool IsComputing => Verifications.IsComputing;

        /// <summary>
        /// Handlers are attached to the composite's event itself. This class never raises
        /// OutputsChanged on its own.
        /// </summary>
        public event EventHandler OutputsChanged
        {
            add => Verifications.OutputsChanged += value;
            remove => Verifications.OutputsChanged -= value;
        }

        /// <summary>
        /// Only the composite is disposed here. The three child properties are not disposed one by
        /// one.
        /// </summary>
        public void Dispose()
        {
            Verifications.Dispose();
        }
    }
}
