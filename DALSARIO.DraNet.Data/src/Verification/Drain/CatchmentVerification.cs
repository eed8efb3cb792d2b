/*
 * Watches one catchment and keeps three warnings in step with it. The first is a runoff
 * coefficient outside the range above 0 up to 1. The second is an overland flow time that is NaN.
 * The third is a catchment with no drain assigned. Each check is a private boolean declared
 * against the catchment paths it reads. When one of those names is raised, OnMyPropertyChanged
 * passes the check's current value and a warning, wrapped by the shared factory, to UpdateOutput.
 */
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.DraNet.Data.Verification.Drain
{
    public class CatchmentVerification : VerificationBase
    {
        private readonly EntityVerificationOutputFactory<Catchment> _factory;
        
        private Catchment Catchment { get; }

        public CatchmentVerification(Catchment catchment, IEntityDisplayFactory<Catchment> displayFac)
        {
            // The factory ties each warning to this catchment's display and uses the format string
            // for its label.
            _factory = new EntityVerificationOutputFactory<Catchment>(catchment, displayFac)
            {
                Format = "Catchment [{0}]"
            };
            Catchment = catchment;
            // Catchment must be assigned before this raise, because the raise lets the three
            // checks below be evaluated against the initial catchment.
            RaisePropertyChanged(nameof(Catchment));
        }

        #region ObservableProperties

        [ObservableObject.Delegator(nameof(Catchment), nameof(Catchment.RunoffCoefficient))]
        private bool InvalidRunoff => Catchment.RunoffCoefficient <= 0 || Catchment.RunoffCoefficient > 1;

        [ObservableObject.Delegator(nameof(Catchment), nameof(Catchment.OverlandFlow), nameof(Catchment.OverlandFlow.Time))]
        private bool InvalidOverlandFlow => double.IsNaN(Catchment.OverlandFlow.Time);

        [ObservableObject.Delegator(nameof(Catchment), nameof(Catchment.Drain))]
        private bool HasNoDrain => Catchment.Drain == null;

        #endregion

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            if (args.PropertyName == nameof(InvalidRunoff))
                UpdateOutput(InvalidRunoff, _factory.Wrap(new VerificationOutput(
                    "Runoff coefficient should be between 0 and 1.",
                    VerificationOutput.Level.Warning, null, "Change it to between 0 and 1")));
            else if (args.PropertyName == nameof(HasNoDrain))
                UpdateOutput(HasNoDrain, _factory.Wrap(new VerificationOutput(
                    "Catchment is not assigned to any drain.",
                    VerificationOutput.Level.Warning, null, "Make sure catchment is assigned")));
            else if (args.PropertyName == nameof(InvalidOverlandFlow))
                UpdateOutput(InvalidOverlandFlow, _factory.Wrap(new VerificationOutput(
                    "Invalid overland time; catchment is ignored for Time of Concentration calculations.",
                    VerificationOutput.Level.Warning, null, "Make sure that the catchment is always higher than the drain")));
        }
    }
}
