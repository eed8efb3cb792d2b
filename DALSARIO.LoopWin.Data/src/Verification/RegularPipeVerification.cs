/*
 * Watches one pipe and reports errors when its pipe type has an HWC of zero or less, or when its
 * diameter is fixed and the inner diameter is zero or less. The Delegator attributes link each
 * flag to the pipe properties it reads. OnMyPropertyChanged reacts to the flag names and passes
 * each flag with its message to UpdateOutput.
 */
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;
using System.ComponentModel;

namespace DALSARIO.LoopWin.Data.Verification
{
    public class RegularPipeVerification : VerificationBase
    {
        private readonly IEntityDisplay _display;

        private Pipe Pipe { get; }

        public RegularPipeVerification(Pipe pipe, IEntityDisplay display)
        {
            _display = display;
            Pipe = pipe;

            // The change for Pipe is raised only after both fields are assigned, so anything that
            // reacts to it already finds the pipe and display in place.
            RaisePropertyChanged(nameof(Pipe));
        }

        [ObservableObject.Delegator(nameof(Pipe), nameof(Pipe.PipeType), nameof(LoopWin.Data.Entities.PipeType.HWC))]
        bool InvalidHWC => Pipe.PipeType.HWC <= 0;

        [ObservableObject.Delegator(nameof(Pipe), nameof(Pipe.Diameter))]
        [ObservableObject.Delegator(nameof(Pipe), nameof(Pipe.IterateDimension))]
        bool InvalidDiameter => !Pipe.IterateDimension && Pipe.Diameter.InnerDiameter <= 0;

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            if (args.PropertyName == nameof(InvalidHWC))
            {
                UpdateOutput(InvalidHWC, new VerificationOutput("Invalid HWC",
                    VerificationOutput.Level.Error, _display, $"must be greater than 0"));
            }

            if (args.PropertyName == nameof(InvalidDiameter))
            {
                UpdateOutput(InvalidDiameter, new VerificationOutput($"Fixed diameter must be greater than 0.",
                    VerificationOutput.Level.Error, _display, $"set diameter to be greater than 0"));
            }
        }
    }
}
