/*
 * Reports an Error for one sewer while the Type value of its pipe type is absent from the
 * project's PipeTypes list. The check is re-evaluated when the sewer's PipeType changes or when
 * the Types list or any listed item's Type changes, and OnMyPropertyChanged passes the result to
 * UpdateOutput.
 */
using System.ComponentModel;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.SewNet.Data.Entities;
using DALSARIO.SewNet.Data.Parameters;
using DALSARIO.SewNet.Data.SewerTypes;

namespace DALSARIO.SewNet.Data.Verification
{
    /// <summary>
    /// The pipe type must exist in the type list
    /// </summary>
    public class PipeTypeVerification : VerificationBase
    {
        private Sewer Sewer { get; }
        private PipeTypes PipeTypes { get; }

        public PipeTypeVerification(Sewer sewer, PipeTypes pipeTypes)
        {
            Sewer = sewer;
            PipeTypes = pipeTypes;

            RaisePropertyChanged(nameof(Sewer));
            RaisePropertyChanged(nameof(PipeTypes));
        }

        /// <summary>
        /// Both attributes are needed: one catches edits to the sewer, the other catches the list
        /// gaining, losing or renaming a type, which can make an unchanged sewer valid or invalid.
        /// </summary>
        [Delegator(nameof(Sewer), nameof(Sewer.PipeType))]
        [Delegator(nameof(PipeTypes), nameof(PipeTypes.Types), "**items**", nameof(SewerTypes.PipeType.Type))]
        private bool IsUnmatchingPipeType => IsUnmatching(Sewer);

        private bool IsUnmatching(Sewer sewer)
        {
            var pipeType_InSpreadInput = sewer.PipeType;
            // Matches by the Type value, not by object reference, so an equal copy of a listed
            // type passes.
            if (PipeTypes.Types.Any(p => p.Type == pipeType_InSpreadInput.Type)) return false; // If the type equal
            // An empty Types list makes Any false, so every sewer is reported.
            return true;
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(IsUnmatchingPipeType))
                UpdateOutput(IsUnmatchingPipeType, new VerificationOutput("The pipe type is not specified in project parameter", VerificationOutput.Level.Error
                    , suggestion: "Please fix by changing the pipe type"));
        }

    }
}
