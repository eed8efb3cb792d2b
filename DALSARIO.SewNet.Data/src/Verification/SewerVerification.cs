/*
 * Groups every check for one sewer into a single IVerification. Eight checks are built from the
 * sewer: duplicate nodes, length, gradient, force main, PE, PE inputs, pipe type and duplicated
 * points. The input limit feeds the length check, while the design supplies the gradient rules and
 * the pipe type list. All eight sit in one CompositeVerification, to which IsComputing,
 * OutputsChanged and Dispose are forwarded. Outputs are wrapped so they point at the sewer,
 * formatted as "Sewer [{0}]".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Networks.Verification;
using DALSARIO.SewNet.Data.Entities;
using DALSARIO.SewNet.Data.Parameters;

namespace DALSARIO.SewNet.Data.Verification
{
    /// <summary>
    /// Combined constraint checking for a sewer
    /// </summary>
    public class SewerVerification : ObservableObject, IVerification
    {
        private readonly EntityVerificationOutputFactory<Sewer> _factory;

        public DuplicateNodeVerification<Sewer, Node> DuplicateNodeVerification { get; }
        public LengthVerification<Sewer> LengthVerification { get; }

        public DuplicatedPointsVerification<Sewer, Node> DuplicatedPointsVerification { get; }

        public GradientVerification GradientVerification { get; }
        public ForceMainVerification ForceMainVerification { get; }
        public PEVerification PEVerification { get; }
        public PEInputsVerification PEInputsVerification { get; }
        public PipeTypeVerification PipeTypeVerification { get; }
        private CompositeVerification Verifications { get; }

        /// <summary>
        /// Each check is exposed as a property and announced after assignment, so bindings to an
        /// individual check see it once it exists.
        /// </summary>
        public SewerVerification(Sewer sewer, InputLimit inputLimit, Design design, IEntityDisplayFactory<Sewer> displayFac)
        {
            DuplicateNodeVerification = new DuplicateNodeVerification<Sewer, Node>(sewer);
            RaisePropertyChanged(nameof(DuplicateNodeVerification));

            LengthVerification = new LengthVerification<Sewer>(sewer, inputLimit, displayFac, nameof(Sewer));
            RaisePropertyChanged(nameof(LengthVerification));

            GradientVerification = new GradientVerification(sewer, design);
            RaisePropertyChanged(nameof(GradientVerification));

            ForceMainVerification = new ForceMainVerification(sewer);
            RaisePropertyChanged(nameof(ForceMainVerification));

            PEVerification = new PEVerification(sewer);
            RaisePropertyChanged(nameof(PEVerification));

            PEInputsVerification = new PEInputsVerification(sewer);
            RaisePropertyChanged(nameof(PEInputsVerification));

            PipeTypeVerification = new PipeTypeVerification(sewer, design.PipeTypes);
            RaisePropertyChanged(nameof(PipeTypeVerification));

            DuplicatedPointsVerification = new DuplicatedPointsVerification<Sewer, Node>(displayFac, sewer);
            RaisePropertyChanged(nameof(DuplicatedPointsVerification));

            _factory = new EntityVerificationOutputFactory<Sewer>(sewer, displayFac)
            {
                Format = "Sewer [{0}]"
            };

            // Outputs are enumerated in the order listed here, so reordering this call changes the
            // order in which messages appear.
            Verifications = new CompositeVerification(
                DuplicateNodeVerification, LengthVerification, GradientVerification, ForceMainVerification, PEVerification, PEInputsVerification, PipeTypeVerification,DuplicatedPointsVerification
            );

            RaisePropertyChanged(nameof(Verifications));
        }
        /// <summary>
        /// Outputs from every inner check are wrapped per enumeration with the sewer factory, so
        /// they display as sewer-level messages.
        /// </summary>
        public IEnumerable<IVerificationOutput> Outputs => Verifications.Outputs.Select(_factory.Wrap);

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
