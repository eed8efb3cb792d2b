/*
 * Checks a single edge's length against a minimum and maximum in metres and reports an error when
 * it falls outside. The Delegator attributes tie HasInvalidLength to Pipe.Length and the two
 * limits, and OnMyPropertyChanged rebuilds the one possible output each time that value is
 * reported as changed.
 */
using System;
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Networks.Data;
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.Networks.Verification
{
    /// <summary>
    /// Flags one edge whose length in metres lies outside the Param limits.
    /// </summary>
    public class LengthVerification<E> : VerificationBase
        where E : IEdge
    {
        private readonly IEntityDisplayFactory<E> _displayFac;

        private E Pipe { get; }

        private IInputLimit Param { get; }

        private readonly string _edgeName;

        /// <summary>
        /// Both notifications are raised only after every field is set, since the check they can
        /// lead to reads Pipe, Param, the display factory and the name.
        /// </summary>
        public LengthVerification(E pipe, IInputLimit param, IEntityDisplayFactory<E> displayFac, string edgeName)
        {
            _edgeName = edgeName;
            _displayFac = displayFac;
            Pipe = pipe;
            Param = param;
            RaisePropertyChanged(nameof(Pipe));
            RaisePropertyChanged(nameof(Param));
        }

        /// <summary>
        /// Divides Pipe.Length by 1000 before comparing against limits given in metres; 2500
        /// becomes 2.5.
        /// </summary>
        private double LengthM => Pipe.Length / 1000.0;

        /// <summary>
        /// Both sides are rounded to 4 decimals before comparing, so the limits are inclusive and
        /// tiny differences are ignored: a length of 2500.04 gives 2.50004, rounded to 2.5, which
        /// passes a MinLength of 2.5.
        /// </summary>
        [Delegator(nameof(Pipe), nameof(IEdge.Length))]
        [Delegator(nameof(Param), nameof(IInputLimit.MinLength))]
        [Delegator(nameof(Param), nameof(IInputLimit.MaxLength))]
        private bool HasInvalidLength => (Math.Round(LengthM, 4) < Math.Round(Param.MinLength, 4)) || (Math.Round(LengthM, 4) > Math.Round(Param.MaxLength, 4));

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(HasInvalidLength))
            {
                // Outputs are rebuilt on each change, so a fixed length clears its earlier
                // finding.
                ClearOutputs();
                if (HasInvalidLength)
                {
                    AddOutput(new VerificationOutput(
                        $"{_edgeName} length should be between {Param.MinLength}m and {Param.MaxLength}m",
                        VerificationOutput.Level.Error,
                        _displayFac.Create(Pipe),
                        $"define the edge length to be between  {Param.MinLength}m and {Param.MaxLength}m"));
                }
            }
        }
    }
}
