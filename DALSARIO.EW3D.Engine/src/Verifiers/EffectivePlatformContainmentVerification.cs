/*
 * Reports effective platforms that are not wholly inside a platform, but only when the comparison
 * surface is "Platform". The work runs in a background calculation, Calc, which recomputes when
 * the snap-rounded platform data becomes available or when the comparison surface changes. The
 * outer verifier listens to every property change of that calculation. It clears its outputs,
 * copies in the calculated list when a value exists, and reports itself as computing until the
 * calculation has a value.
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
    public class EffectivePlatformContainmentVerification : VerificationBase
    {

        public EffectivePlatformContainmentVerification(
            AnalysisSurfaceProvider surfaces,
            SnapRoundDataCalc snapPlatform,
            IEntityDisplayFactory<EffectivePlatform> displayFac,
            BackgroundTasksManager tskManager)
        {
            Calculation = new Calc(surfaces, snapPlatform, displayFac, tskManager);
            Calculation.PropertyChanged += OnCalcChanged;
        }
        
        private Calc Calculation { get; }

        /// <summary>
        /// Every change on the calculation, not just a change of its value, clears and refills the
        /// outputs, so when TryGetValue yields nothing the verifier shows no outputs at all.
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
            // Raised here because IsComputing is derived from the calculation and has no
            // notification of its own.
            RaisePropertyChanged(nameof(IsComputing));
        }

        public override bool IsComputing => !Calculation.IsValueAvailable;

        private class Calc : AsyncCalculation<IEnumerable<IVerificationOutput>>
        {
            private readonly IEntityDisplayFactory<EffectivePlatform> _displayFac;

            private SnapRoundDataCalc SnapPlatform { get; }
            private AnalysisSurfaceProvider Surfaces { get; }
            
            public Calc(
                AnalysisSurfaceProvider surfaces,
                SnapRoundDataCalc snapPlatform,
                IEntityDisplayFactory<EffectivePlatform> displayFac, 
                BackgroundTasksManager tskManager) : 
                
                base("Effective platform containment verification", tskManager)
            {
                _displayFac = displayFac;
                SnapPlatform = snapPlatform;
                RaisePropertyChanged(nameof(SnapPlatform));
                Surfaces = surfaces;
                RaisePropertyChanged(nameof(Surfaces));
            }

            [Delegator(nameof(Surfaces), nameof(AnalysisSurfaceProvider.ComparisonSurface))]
            private bool IsRelevant => Surfaces?.ComparisonSurface == "Platform";

            /// <summary>
            /// Always null. Only its name matters: it carries notifications about the availability
            /// of the snap-rounded data into OnMyPropertyChanged.
            /// </summary>
            [Delegator(nameof(SnapPlatform), nameof(SnapRoundDataCalc.IsValueAvailable))]
            private object Monitor => null;

            protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
            {
                base.OnMyPropertyChanged(sender, args);
                if (args.PropertyName == nameof(Monitor) ||
                    args.PropertyName == nameof(IsRelevant))
                {
                    // Recalculation waits for the snap data only when the check is relevant. When
                    // it is not relevant, it runs at once and Calculate returns an empty list,
                    // which clears earlier errors.
                    if (SnapPlatform.IsValueAvailable || !IsRelevant)
                    {
                        UpdateValueAsync();
                    }
                }
            }
            
            /// <summary>
            /// Returns an empty list for a surface other than "Platform" or for a missing
            /// snap-rounded container. Otherwise it returns one error per orphaned effective
            /// platform, each with a display of that platform.
            /// </summary>
            protected override IEnumerable<IVerificationOutput> Calculate(CalculationContext context)
            {
                var outputs = new List<IVerificationOutput>();
                if (!IsRelevant)
                {
                    return outputs;
                }
                
                var snapPlatContainer = SnapPlatform.SnapRoundedEffectivePlatform();
                if (snapPlatContainer == null)
                {
                    return outputs;
                }

                foreach (var ep in snapPlatContainer.OrphanedList)
                {
                    outputs.Add(new VerificationOutput($"{ep.Mark} is not contained wholly inside a platform",
                        VerificationOutput.Level.Error, 
                        _displayFac.Create(ep),
                        "Make sure that the effective platform is contained wholely inside a " +
                        "platform"));
                }
            
                return outputs;
            }
        }
    }
}
