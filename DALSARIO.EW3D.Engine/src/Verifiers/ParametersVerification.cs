/*
 * Checks the output layer settings of the earthworks parameters by combining two layer checks into
 * a single composite: one for the cut and fill output layers and one for the cut section output
 * layers. The outputs, the computing flag and the outputs-changed event are all passed straight
 * through to that composite, and disposing this object disposes the composite.
 */
using System;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.Data.Result;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.MiTS.Common.Data.Verification;
using System.Collections.Generic;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using System.Runtime.CompilerServices;

namespace DALSARIO.EW3D.Engine.Verifiers
{
    public class ParametersVerification : ObservableObject, IVerification, IDisposable
    {
        private EW3DParameters Parameters { get; }

        private CompositeVerification Verifications { get; }
        
        private LayersVerification CutFillVerification { get; }
        private LayersVerification CutSectionVerification { get; }
        
        public ParametersVerification(EW3DParameters parameters) :
            base()
        {
            Parameters = parameters;
            
            CutFillVerification = new LayersVerification(
                "cutfill output", this.Parameters.Output.CutFillLayers.Layers);
            
            CutSectionVerification = new LayersVerification(
                "Cut Section output", this.Parameters.Output.CutSectionLayers.Layers);

            Verifications = new CompositeVerification(new IVerification[] { CutFillVerification, 
                                                                            CutSectionVerification });
        }

        public IEnumerable<IVerificationOutput> Outputs => Verifications.Outputs;
        
        /// <summary>
        /// Change notifications for IsComputing follow the composite's own IsComputing through this
        /// Delegator binding.
        /// </summary>
        [Delegator(nameof(Verifications), nameof(Verifications.IsComputing))]
        public bool IsComputing => Verifications.IsComputing;

        /// <summary>
        /// Subscribing here subscribes to the composite directly; this object keeps no handler list
        /// of its own.
        /// </summary>
        public event EventHandler OutputsChanged
        {
            add => Verifications.OutputsChanged += value;
            remove => Verifications.OutputsChanged -= value;
        }

        public void Dispose()
        {
            Verifications.Dispose();
        }
    }

}
