/*
 * Watches one horizontal line's crossfall and shows a warning when either side is zero or
 * positive. Property-change notifications drive it: the constructor raises HasPositiveCrossFall,
 * and OnMyPropertyChanged then rebuilds the warning and hands it to UpdateOutput with the current
 * flag. After the road stops updating, an IsUpdating notification raises the check again.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Road.Data;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Entities.Superelevation;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Library.Mvvm;
using Crossfall = DALSARIO.Road.Data.Entities.Superelevation.CrossfallDefinition;

namespace DALSARIO.Road.Engine.Verification
{
    /// <summary>
    /// Flags a horizontal line whose crossfall is not negative on either side.
    /// </summary>
    public class HorizontalLineVerification : LineVerification<HorizontalPoint, HorizontalLine, HorizontalCurve>
    {
        private readonly IEntityDisplayFactory<HorizontalLine> _lineFac;
        private readonly ISuperelevationDisplayFactory _supereDisplay;

        RoadStringEngine MainRoad { get; }

        public HorizontalLineVerification(RoadStringEngine mainRoad, 
            HorizontalLine l,
            IEntityDisplayFactory<HorizontalPoint> displayFactory,
            IEntityDisplayFactory<HorizontalLine> lineFac,
            ISuperelevationDisplayFactory supereDisplay) : base(l, displayFactory, VerificationOutput.Level.Error)
        {
            this.MainRoad = mainRoad;
            // MainRoad is set before any notification is raised, because OnMyPropertyChanged
            // returns early while it is null.
            this.RaisePropertyChanged(nameof(MainRoad));

            this._lineFac = lineFac;
            this._supereDisplay = supereDisplay;
            // Raised only after both factories are assigned, because the handler builds no output
            // while _supereDisplay is null.
            this.RaisePropertyChanged(nameof(HasPositiveCrossFall));
        }

        /// <summary>
        /// Zero counts as positive, and one side is enough: Left 0.0 with Right -0.02 gives true.
        /// </summary>
        [Delegator(nameof(Line), nameof(HorizontalLine.Crossfall), nameof(Crossfall.Left))]
        [Delegator(nameof(Line), nameof(HorizontalLine.Crossfall), nameof(Crossfall.Right))]
        bool HasPositiveCrossFall => Line.Crossfall.Left >= 0.0 || Line.Crossfall.Right >= 0.0;

        [Delegator(nameof(MainRoad), nameof(RoadStringEngine.IsUpdating))]
        protected bool IsUpdating => this.MainRoad.IsUpdating;

        void NotifyEveryone()
        {
            this.RaisePropertyChanged(nameof(HasPositiveCrossFall));
        }

        protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            // Checks are skipped with no road or while it updates; the IsUpdating notification
            // refreshes them afterwards.
            if (MainRoad == null || MainRoad.IsUpdating)
                return;


            // The early return above means IsUpdating is already false here, so the inner test
            // mainly adds the guard against a null Line.
            if (args.PropertyName == nameof(this.IsUpdating))
            {
                if( this.MainRoad.IsUpdating == false && Line != null)
                    NotifyEveryone();
            }
            // Only _supereDisplay is tested, so _lineFac must be set whenever _supereDisplay is.
            if (this._supereDisplay != null && args.PropertyName == nameof(this.HasPositiveCrossFall))
            {
                // Built afresh each time and passed with the flag, so UpdateOutput adds it when
                // the crossfall is non-negative and removes it otherwise.
                var output = new VerificationOutput($"Crossfall rate at {Line.Mark} is positive, negative value expected.",
                    VerificationOutput.Level.Warning,
                    _supereDisplay.Create(_lineFac.Create(Line)), "");
                this.UpdateOutput(HasPositiveCrossFall, output);
            }
        }
    }
}
