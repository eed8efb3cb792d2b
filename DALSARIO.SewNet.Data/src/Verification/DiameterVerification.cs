/*
 * Flags sewers whose inner diameter is smaller than that of a pipe flowing into them, ignoring
 * sewers whose dimension is iterated. The whole network is rechecked from scratch whenever the
 * network monitor reports a change, or whenever any sewer's inner diameter changes. Each recheck
 * clears the old outputs first. It then adds at most one Info output per sewer, wrapped with the
 * sewer's display object.
 */
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Networks.Helper;
using DALSARIO.SewNet.Data.Entities;
using DALSARIO.SewNet.Data.SewerTypes;

namespace DALSARIO.SewNet.Data.Verification
{
    /// <summary>
    /// Fixed diameter of a sewer compared with the fixed diameter of connected sewers
    /// </summary>
    public class DiameterVerification : VerificationBase
    {
        private readonly IEntityDisplayFactory<Sewer> _displayFac;
        private NetworkMonitor<Sewer, Node> _network;

        private IObservableList<Sewer> Sewers { get; }

        public DiameterVerification(NetworkMonitor<Sewer, Node> network, IEntityDisplayFactory<Sewer> displayFac)
        {
            _displayFac = displayFac;
            _network = network;
            // Any network change triggers a full recheck; the subscription is made before Sewers
            // is read, so that list is the monitor's live collection.
            _network.NetworkChanged += OnNetworkUpdated;
            Sewers = _network.AllEntities;
            RaisePropertyChanged(nameof(Sewers));
        }

        /// <summary>
        /// Monitor's value is never used; the attribute names the path Sewers, each item, Diameter,
        /// InnerDiameter, and OnMyPropertyChanged reacts to a notification named Monitor by
        /// rerunning Update.
        /// </summary>
        [Delegator(nameof(Sewers), "**items**", nameof(Sewer.Diameter), nameof(DiameterSet.InnerDiameter))]
        private object Monitor => null;

        protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(Monitor)) Update();
        }

        private void OnNetworkUpdated(object sender, System.EventArgs e) => Update();

        private void Update()
        {
            ClearOutputs();
            foreach (var sewer in Sewers)
            {
                // Sewers whose dimension is iterated are skipped both as the outgoing pipe here
                // and as the incoming pipe below.
                if (sewer.IterateDimension) continue;    //If iterated, then allow cross-sections

                // Incoming pipes are those ending at this sewer's start node; for example, an
                // outgoing 300 with incoming 400 and 250 is flagged, while equal diameters are
                // not.
                foreach (var incoming in Sewers.Where(s=>s.To==sewer.From && !s.IterateDimension))
                {
                    if (sewer.Diameter.InnerDiameter < incoming.Diameter.InnerDiameter)
                    {
                        var output = new VerificationOutput("Fixed diameter is smaller than fixed diameter of incoming pipe.", VerificationOutput.Level.Info,
                            suggestion: "make sure that outgoing pipe has a bigger diameter than incoming pipe");
                        var finalOutput = new EntityVerificationOutput(sewer, output, entityDisplay: _displayFac.Create(sewer))
                        {
                            Format = "Sewer [{0}]"
                        };
                        AddOutput(finalOutput, true);
                        // Stops at the first larger incoming pipe, so a sewer fed by several
                        // larger pipes still gets a single output.
                        break;
                    }
                }
            }
        }
    }
}
