/*
 * Checks the detailing layer setups of a Parameters object by combining two layer verifications,
 * one for keyplan layers and one for long-section layers, into a composite. Outputs, IsComputing
 * and OutputsChanged pass straight through to that composite, and Dispose disposes it.
 */
using DALSARIO.LoopWin.Data.Parameters;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Parameters.LoopWin;
using System;
using System.Collections.Generic;

namespace DALSARIO.LoopWin.Data.Verification
{
    public class ParametersVerification : DALSARIO.Library.Mvvm.ObservableObject, IVerification
    {
        private Parameters.Parameters Parameters { get; }
        private CompositeVerification Verifications { get; }
        private LayersVerification CutFillVerification { get; }
        private LayersVerification CutSectionVerification { get; }

        public ParametersVerification(Parameters.Parameters parameters)
        {
            Parameters = parameters;
            CutFillVerification = new LayersVerification("Keyplan output", Parameters.Detailing.KeyplanLayers.Layers);
            CutSectionVerification = new LayersVerification("Long. section output", Parameters.Detailing.LongSection.Layers);
            Verifications = new CompositeVerification(CutFillVerification,CutSectionVerification);
        }

        public IEnumerable<IVerificationOutput> Outputs
        {
            get { return Verifications.Outputs; }
        }

        /// <summary>
        /// The Delegator attribute names Verifications.IsComputing as the source this property
        /// follows, so a change there is reported as a change here.
        /// </summary>
        [Library.Mvvm.ObservableObject.Delegator("Verifications", "IsComputing")]
        public bool IsComputing
        {
            get { return Verifications.IsComputing; }
        }

        /// <summary>
        /// Subscriptions go directly to the composite's event; this object keeps no handler list of
        /// its own.
        /// </summary>
        public event EventHandler OutputsChanged
        {
            add { Verifications.OutputsChanged += value; }
            remove { Verifications.OutputsChanged -= value; }
        }

        public void Dispose()
        {
            Verifications.Dispose();
        }
    }
}
