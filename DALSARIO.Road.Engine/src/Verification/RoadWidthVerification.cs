/*
 * Checks a road's width setup and reports two errors: no carriageway on either side, and a
 * generalized width that is not positive. Each check is a derived boolean tagged with the property
 * paths it reads. When a change to one is reported, OnMyPropertyChanged builds the matching
 * message and passes the negated flag to UpdateOutput.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.RoadWidth;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.Road.Engine.Verification
{
    public class RoadWidthVerification : VerificationBase
    {
        /// <summary>
        /// Builds the entity display attached to each output; both checks call it with null, since
        /// neither points at a particular offset item.
        /// </summary>
        private readonly Func<RoadOffsetItem, IEntityDisplay> _displayFac;
        private RoadOffsets Offsets { get; set; }
        private RoadString Road { get; }

        public RoadWidthVerification(RoadString rs, RoadOffsets offsets, Func<RoadOffsetItem, IEntityDisplay> displayFac)
        {
            this._displayFac = displayFac;
            Offsets = offsets;
            // A change notice follows each assignment, so the checks that read Offsets or Road see
            // the values given here.
            RaisePropertyChanged(nameof(Offsets));
            Road = rs;
            RaisePropertyChanged(nameof(Road));
        }

        /// <summary>
        /// True when at least one side has a carriageway, so a road with carriageways only on the
        /// right still passes.
        /// </summary>
        [Delegator(nameof(Offsets), nameof(Offsets.Left), "**items**")]
        [Delegator(nameof(Offsets), nameof(Offsets.Right), "**items**")]
        private bool HasCarriageways => Offsets.Left.Carriageways.Any() || Offsets.Right.Carriageways.Any();

        /// <summary>
        /// Zero counts as missing: a width of 0 fails, as does any negative value.
        /// </summary>
        [Delegator(nameof(Road), nameof(Road.GeneralizedWidth))]
        private bool HasWidth => Road.GeneralizedWidth > 0;

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(HasCarriageways))
            {
                var invalid = new VerificationOutput("There are no carriageways defined.",
                    VerificationOutput.Level.Error, _displayFac(null), "define at least one carriageway to make this message go away");
                UpdateOutput(!HasCarriageways, invalid);
            }
            else if (args.PropertyName == nameof(HasWidth))
            {
                var invalid = new VerificationOutput("Generalized width is not positive.",
                    VerificationOutput.Level.Error, _displayFac(null), "define the width to be positive");
                UpdateOutput(!HasWidth, invalid);
            }
        }
    }
}
