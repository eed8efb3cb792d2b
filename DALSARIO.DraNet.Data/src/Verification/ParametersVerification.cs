/*
 * Checks the layer lists of the key plan output and the long section output through two
 * LayersVerification instances combined in one CompositeVerification. Outputs, IsComputing,
 * OutputsChanged and Dispose pass through to the composite, and the outputs are returned without
 * wrapping.
 */
using DALSARIO.DraNet.Data.Parameters;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Verification;
using System;
using System.Collections;
using System.Collections.Generic;

namespace DALSARIO.DraNet.Data.Verification
{
	/// <summary>
	/// Verification for design parameters
	/// </summary>
	[ObservableObject.Mixin]
    public class ParametersVerification : ObservableObject, IVerification
	{
		private Parameters.Parameters Parameters { get; }
		private CompositeVerification Verifications { get; }
		private LayersVerification KeyPlanVerification { get; }
		private LayersVerification LongSectionVerification { get; }

		public ParametersVerification(Parameters.Parameters parameters)
		{
			Parameters = parameters;
			// The labels passed here distinguish which output's layers a reported problem belongs
			// to.
			KeyPlanVerification = new LayersVerification("Keyplan output", Parameters.Output.KeyPlan.Layers.Layers);
			LongSectionVerification = new LayersVerification("Long. section output", Parameters.Output.LongSection.LongSectLayers.Layers);
			Verifications = new CompositeVerification(KeyPlanVerification, LongSectionVerification);
		}

		public IEnumerable<IVerificationOutput> Outputs => Verifications.Outputs;

		[ObservableObject.Delegator(nameof(Verifications), nameof(IVerification.IsComputing))]
		public bool IsComputing => Verifications.IsComputing;

		public event EventHandler OutputsChanged
		{
			// Subscriptions go straight to the composite, so its add and remove rules apply
			// unchanged.
			add => Verifications.OutputsChanged+=value;
			remove => Verifications.OutputsChanged -= value;
		}

		public void Dispose() => Verifications.Dispose();
	}
}
