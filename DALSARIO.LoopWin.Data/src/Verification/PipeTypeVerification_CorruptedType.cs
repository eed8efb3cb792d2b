/*
 * Two per-pipe checks compare a pipe's PipeType with the project's list of pipe types and raise an
 * error output. PipeTypeVerification flags a pipe whose type name is absent from the list.
 * PipeTypeVerification_CorruptedType flags one whose name is present but whose object is not in
 * the list, and stays silent when the name is absent, so at most one of the two fires for a given
 * pipe. Delegator attributes re-evaluate the result when the pipe's PipeType or any listed type's
 * Type changes, and OnMyPropertyChanged turns that result into an output.
 */
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.LoopWin.Data.Parameters;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Parameters;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace DALSARIO.LoopWin.Data.Verification
{
    public class PipeTypeVerification_CorruptedType : VerificationBase
    {
        private Pipe Pipe { get; }
        private ObservableCollection<PipeType> PipeTypes { get; }

        public PipeTypeVerification_CorruptedType(Pipe pipe, ObservableCollection<PipeType> pipeTypes)
        {
            Pipe = pipe;
            PipeTypes = pipeTypes;
            // Raised after assignment so that the delegated IsUnmatchingPipeType is evaluated for
            // the initial pipe and list.
            RaisePropertyChanged(nameof(Pipe));
            RaisePropertyChanged(nameof(PipeTypes));
        }

        [ObservableObject.Delegator(nameof(Pipe), nameof(Pipe.PipeType))]
        [ObservableObject.Delegator(nameof(PipeTypes), "**items**", nameof(PipeType.Type))]
        private bool IsUnmatchingPipeType
        {
            get { return IsUnmatching(Pipe); }
        }

        /// <summary>
        /// Reference equality is checked first, so only the exact instance in the list passes.
        /// Example: a pipe holding a separate "uPVC" object while the list has its own "uPVC"
        /// instance counts as corrupted.
        /// </summary>
        private bool IsUnmatching(Pipe Pipe)
        {
            if (PipeTypes.Any(p => p == Pipe.PipeType))
                return false;

            if (PipeTypes.Any(p => p.Type == Pipe.PipeType.Type))
                return true;

            return false;
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(IsUnmatchingPipeType))
            {
                UpdateOutput(IsUnmatchingPipeType, output: new CorruptedPipeType());
            }
        }

        internal class CorruptedPipeType : VerificationOutput
        {
            public CorruptedPipeType() : base("The pipe type is corrupted due to a parameter mismatch with the project parameters", Level.Error, null, "Click on Autofix to update the corrupted pipe type to match the project parameters") { }
        }

    }


    public class PipeTypeVerification : VerificationBase
    {
        private Pipe Pipe { get; }
        private ObservableCollection<PipeType> PipeTypes { get; }

        public PipeTypeVerification(Pipe pipe, ObservableCollection<PipeType> pipeTypes)
        {
            Pipe = pipe;
            PipeTypes = pipeTypes;
            RaisePropertyChanged(nameof(Pipe));
            RaisePropertyChanged(nameof(PipeTypes));
        }

        [ObservableObject.Delegator(nameof(Pipe), nameof(Pipe.PipeType))]
        [ObservableObject.Delegator(nameof(PipeTypes), "**items**", nameof(PipeType.Type))]
        private bool IsUnmatchingPipeType
        {
            get { return IsUnmatching(Pipe); }
        }

        /// <summary>
        /// Only the Type name is compared, so a copy with the right name passes this check.
        /// </summary>
        private bool IsUnmatching(Pipe Pipe)
        {
            var pipeType_InSpreadInput = Pipe.PipeType;
            if (PipeTypes.Any(p => p.Type == pipeType_InSpreadInput.Type))
                return false;

            return true;
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(IsUnmatchingPipeType))
            {
                UpdateOutput(IsUnmatchingPipeType, output: new VerificationOutput("The pipe type is not specified in project parameter", MiTS.Common.Data.Verification.VerificationOutput.Level.Error, null, "Please fix by changing the pipe type"));
            }
        }

    }
}
