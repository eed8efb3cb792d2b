/*
 * Gathers the checks made on a single drain into one verification. The constructor builds eight
 * sub-verifications for the same drain, raising a change notification after each assignment, and
 * then joins them in a CompositeVerification. Outputs, IsComputing, the OutputsChanged event and
 * Dispose all pass through to that composite. Each output is wrapped by a factory bound to the
 * drain before it is handed out.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Networks.Verification;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.DraNet.Data.Verification.Drain
{
    public class DrainVerification : ObservableObject, IVerification
    {
        /// <summary>
        /// Wraps each raw output of the composite, and is bound to the drain and the display
        /// factory given to the constructor.
        /// </summary>
        private readonly EntityVerificationOutputFactory<Data.Drain> _factory;

        public DuplicateNodeVerification<Data.Drain, INode> DuplicateNodeVerification { get; }
        public LengthVerification<Data.Drain> LengthVerification { get; }
        public DuplicatedPointsVerification<Data.Drain, INode> DuplicatedPointsVerification { get; }

        public DimensionVerification DimensionsVerification { get; }
        public GradientVerification GradientVerification { get; }
        public TcVerification TcVerification { get; }
        public DrainOutflowRatioVerification OutflowRatioVerification { get; }
        public InvalidNodeVerification InvalidNodeVerification { get; }
        /// <summary>
        /// The public members below read only from this composite, so a check built in the
        /// constructor but left out of it would not contribute to Outputs.
        /// </summary>
        private CompositeVerification Verifications { get; }

        public Data.Drain Drain { get; }

        public DrainVerification(
            Data.Drain drain,
            IMasterParameter masterParameter,
            Parameters.InputLimit inputLimit,
            Parameters.Parameters parameters,
            IEntityDisplayFactory<Data.Drain> displayFac,
            IDrainProject project
        )
        {
            Drain = drain;

            // Get-only properties are assigned once here, so each assignment is followed by a
            // notification for observers bound to it.
            DuplicateNodeVerification = new DuplicateNodeVerification<Data.Drain, INode>(drain);
            RaisePropertyChanged(nameof(DuplicateNodeVerification));

            TcVerification = new TcVerification(drain);
            RaisePropertyChanged(nameof(TcVerification));

            LengthVerification = new LengthVerification<Data.Drain>(drain, inputLimit, displayFac, "Drain");
            RaisePropertyChanged(nameof(LengthVerification));

            DimensionsVerification = new DimensionVerification(
                drain,
                masterParameter,
                parameters,
                displayFac
            );
            RaisePropertyChanged(nameof(DimensionsVerification));

            GradientVerification = new GradientVerification(drain);
            RaisePropertyChanged(nameof(GradientVerification));

            OutflowRatioVerification = new DrainOutflowRatioVerification(drain);
            RaisePropertyChanged(nameof(OutflowRatioVerification));

            DuplicatedPointsVerification = new DuplicatedPointsVerification<Data.Drain, INode>(
                displayFac, drain
            );
            RaisePropertyChanged(nameof(DuplicatedPointsVerification));

            InvalidNodeVerification = new InvalidNodeVerification(drain, project);
            RaisePropertyChanged(nameof(InvalidNodeVerification));

            // The factory needs both the drain and the display factory, and its Format "Drain
            // [{0}]" is the pattern for the wrapped outputs.
            _factory = new EntityVerificationOutputFactory<Data.Drain>(drain, displayFac)
            {
                Format = "Drain [{0}]",
            };

            Verifications = new CompositeVerification(
                DuplicateNodeVerification,
                TcVerification,
                GradientVerification,
                LengthVerification,
                DimensionsVerification,
                OutflowRatioVerification,
                DuplicatedPointsVerification,
                InvalidNodeVerification
            );
            RaisePropertyChanged(nameof(Verifications));
        }

        /// <summary>
        /// Evaluated lazily: each enumeration reads the composite's current outputs and wraps them
        /// again.
        /// </summary>
        public IEnumerable<IVerificationOutput> Outputs
            => Verifications.Outputs.Select(_factory.Wrap);

        [Delegator(nameof(Verifications), nameof(CompositeVerification.IsComputing))]
        public bool IsComputing => Verifications.IsComputing;

        /// <summary>
        /// Handlers are attached to and removed from the composite's event directly, so this class
        /// raises nothing of its own.
        /// </summary>
        public event System.EventHandler OutputsChanged
        {
            add => Verifications.OutputsChanged += value;
            remove => Verifications.OutputsChanged -= value;
        }

        /// <summary>
        /// Dispose is forwarded to the composite, the only member here that holds the
        /// sub-verifications.
        /// </summary>
        public void Dispose() => Verifications.Dispose();
    }
}
