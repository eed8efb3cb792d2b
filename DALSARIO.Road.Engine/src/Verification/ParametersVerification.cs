/*
 * Verifies the layer settings of the road output parameters. It runs three LayersVerification
 * checks, for horizontal outlines, plan layers and vertical detailing, inside one
 * CompositeVerification, and passes the composite's outputs, computing state and change event
 * straight through.
 */
using System;
using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Road.Data.Parameters;

namespace DALSARIO.Road.Engine.Verification
{
    public class ParametersVerification : DALSARIO.Library.Mvvm.ObservableObject, IVerification
    {
        private RoadParameters Parameters { get; }
        
        private CompositeVerification Verifications { get; }
        
        private LayersVerification HorizontalOutput { get; }
        
        private LayersVerification PlanLayerOutput { get; }
        
        private LayersVerification VerticalDetailingLayer { get; }
        
        public ParametersVerification(RoadParameters parameters)
        {
            Parameters = parameters;
            HorizontalOutput =
                new LayersVerification("Horizontal output", Parameters.Output.Horizontal.OutlineLayers.Layers);
            PlanLayerOutput =
                new LayersVerification("Plan layer output", Parameters.Output.Horizontal.PlanLayers.Layers);
            VerticalDetailingLayer =
                new LayersVerification("Vertical Detailing", Parameters.Output.Vertical.Layers.Layers);
            // The composite is the only place the three checks are joined; Outputs, IsComputing,
            // OutputsChanged and Dispose all forward to it.
            Verifications = new CompositeVerification(new IVerification[]
            {
                HorizontalOutput,
                PlanLayerOutput,
                VerticalDetailingLayer
            });
        }
        
        public IEnumerable<IVerificationOutput> Outputs => Verifications.Outputs;

        [Delegator(nameof(Verifications), nameof(IVerification.IsComputing))]
        public bool IsComputing => Verifications.IsComputing;

        public event EventHandler OutputsChanged
        {
            add => Verifications.OutputsChanged += value;
            remove => Verifications.OutputsChanged -= value;
        }

        /// <summary>
        /// Disposing the composite is the only cleanup done here; the parameters object is not
        /// touched.
        /// </summary>
        public void Dispose()
        {
            Verifications.Dispose();
        }
    }
}
