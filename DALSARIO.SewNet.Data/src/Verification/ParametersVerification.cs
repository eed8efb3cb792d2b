/*
 * Checks the layer settings of both output kinds, keyplan and longitudinal section. It does so
 * with one LayersVerification each, combined in a CompositeVerification. Outputs, IsComputing,
 * OutputsChanged and Dispose are forwarded to that composite. Unlike the per-entity groups,
 * outputs are returned unwrapped.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.SewNet.Data.Entities;
using DALSARIO.SewNet.Data.Parameters;

namespace DALSARIO.SewNet.Data.Verification
{
    /// <summary>
    /// Layer checking for all output layers
    /// </summary>
    public class ParametersVerification : ObservableObject, IVerification
    {
        private Parameters.Parameters Parameters { get; }
        private CompositeVerification Verifications { get; }

        private LayersVerification KeyplanVerification { get; }
        private LayersVerification LongSectionVerification { get; }

        public ParametersVerification(Parameters.Parameters parameters)
        {
            Parameters = parameters;

            // The first argument labels each check, and the layer collections are taken from the
            // parameters once, at construction.
            KeyplanVerification = new LayersVerification("Keyplan output", Parameters.Output.Layers.Layers);
            LongSectionVerification = new LayersVerification("Long. Section output", Parameters.Output.LongSection.Layers);

            Verifications = new CompositeVerification(
                KeyplanVerification, LongSectionVerification
            );
        }

        public IEnumerable<IVerificationOutput> Outputs => Verifications.Outputs;

        [Delegator(nameof(Verifications), nameof(Verifications.IsComputing))]
        public bool IsComputing => Verifications.IsComputing;
        public event EventHandler OutputsChanged
        {
            add => Verifications.OutputsChanged += value;
            remove => Verifications.OutputsChanged -= value;
        }

        /// <summary>
        /// Disposing the composite is the only cleanup performed here.
        /// </summary>
        public void Dispose()
        {
            Verifications.Dispose();
        }
    }
}
