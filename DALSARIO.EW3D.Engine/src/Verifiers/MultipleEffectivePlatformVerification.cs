/*
 * Reports every platform that contains more than one effective platform, but only when the
 * comparison surface is "Platform". A background calculation, Calc, runs again when the
 * snap-rounded platform data becomes available or when the comparison surface changes. On each
 * property change of the calculation, the outer verifier clears its outputs, refills them from the
 * calculation's value and reports itself as computing until a value exists. The platform
 * collection is used only to find the platform to display for each reported index.
 */
using System.Collections.Generic;
using System.ComponentModel;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Operation;
using DALSARIO.EW3D.Engine.Entities;
using static DALSARIO.EW3D.Data.Entities.EffectivePlatform;

namespace DALSARIO.EW3D.Engine.Verifiers
{
    public class MultipleEffectivePlatformVerification : VerificationBase
    {
        public MultipleEffectivePlatformVerification(
            AnalysisSurfaceProvider surfaces,
            PlatformCollection parentPlatforms,
            SnapRoundDataCalc snapPlatform,
            IEntityDisplayFactory<Platform> displayFac,
            BackgroundTasksManager tskManager)
        {
            Calculation = new Calc(surfaces, snapPlatform, parentPlatforms,displayFac, tskManager);
            Calculation.PropertyChanged += OnCalcChanged;
        }
        
        private Calc Calculation { get; }

        /// <summary>
        /// Any property change on the calculation clears the outputs. They are refilled only when a
        /// value is available, and IsComputing is re-announced because it is derived from the
        /// calculation.
        /// </summary>
        private void OnCalcChanged(object sender, PropertyChangedEventArgs e)
        {
            ClearOutputs();
            if (Calculation.TryGetValue(out var outputs) && outputs != null)
            {
                foreach (var output in outputs)
                {
                    AddOutput(output, true);
                }
            }
            RaisePropertyChanged(nameof(IsComputing));
        }

        public override bool IsComputing => !Calculation.IsValueAvailable;

        private class Calc : AsyncCalculation<IEnumerable<IVerificationOutput>>
        {
            private readonly IEntityDisplayFactory<Platform> _displayFac;
            /// <summary>
            /// This collection is indexed by the keys of the snap-rounded platform map, so those
            /// keys must be valid indices into it.
            /// </summary>
            private readonly PlatformCollection _parentPlatforms;

            private SnapRoundDataCalc SnapPlatform { get; }
            private AnalysisSurfaceProvider Surfaces { get; }
            
            public Calc(
                AnalysisSurfaceProvider surfaces,
                SnapRoundDataCalc snapPlatform,
                PlatformCollection platforms,
                IEntityDisplayFactory<Platform> displayFac, 
                BackgroundTasksManager tskManager) : 
                
                base("Multiple effective platform checking... ", tskManager)
            {
                _parentPlatforms = platforms;
                _displayFac = displayFac;
                SnapPlatform = snapPlatform;
                RaisePropertyChanged(nameof(SnapPlatform));
                Surfaces = surfaces;
                RaisePropertyChanged(nameof(Surfaces));
            }

            [Delegator(nameof(Surfaces), nameof(AnalysisSurfaceProvider.ComparisonSurface))]
            private bool IsRelevant => Surfaces?.ComparisonSurface == "Platform";

            /// <summary>
            /// Always null. The name only carries notifications about the availability of the
            /// snap-rounded data.
            /// </summary>
            [Delegator(nameof(SnapPlatform), nameof(SnapRoundDataCalc.IsValueAvailable))]
            private object Monitor => null;

            protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
            {
                base.OnMyPropertyChanged(sender, args);
                if (args.PropertyName == nameof(Monitor) ||
                    args.PropertyName == nameof(IsRelevant))
                {
                    // When the check is not relevant, recalculation runs without waiting and
                    // returns an empty list, which clears old errors. When it is relevant, it
                    // waits for the snap data.
                    if (SnapPlatform.IsValueAvailable || !IsRelevant)
                    {
                        UpdateValueAsync();
                    }
                }
            }

            protected override IEnumerable<IVerificationOutput> Calculate(CalculationContext context)
            {
                var outputs = new List<IVerificationOutput>();

                if (!IsRelevant)
                {
                    return outputs;
                }
                
                // A null container means there is nothing to check, so no error is reported.
                var snapPlatContainer = SnapPlatform.SnapRoundedEffectivePlatform();
                if (snapPlatContainer == null)
                {
                    return outputs;
                }
                
                // Each map entry pairs a platform index with the effective platforms found in it.
                // For entries of index 0 with one platform and index 3 with two, only index 3 gets
                // an error; 0 or 1 effective platforms pass.
                foreach (var mapPair in snapPlatContainer.PlatformMap)
                {
                    if (mapPair.Value.Count > 1)
                    {
                        outputs.Add(new VerificationOutput(
                            $"Platform Index {mapPair.Key} contains multiple effective platforms",
                            VerificationOutput.Level.Error,
                            _displayFac.Create(_parentPlatforms[mapPair.Key]), 
                            "Currently only one effective platform is supported inside a " +
                            "platform"));
                    }
                }
            
                return outputs;
            }
        }
    }
}
