using System.Collections.Generic;
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Road.Data.Entities;

namespace DALSARIO.Road.Engine.Verification
{
    /// <summary>
    /// A verification that warns the user about <see cref="RoadString"/>s that have non-unique <see cref="ChainagedRoadModel.Mark"/>.
    /// This verification does not display outputs while the <see cref="Alignment"/> is updating.
    /// </summary>
    public class RoadDuplicatedMarkVerification<P, L, C> : DuplicateMarkVerification<P>
        where L : Line<P, L, C>
        where C : Curve<P, L, C>
        where P : Point
    {
        /// <summary>
        /// Used only to hold back output while the alignment is updating.
        /// </summary>
        private Alignment<P, L, C> Alignment { get; }

        [Delegator(nameof(Alignment), nameof(IsUpdating))]
        private bool IsUpdating => Alignment.IsUpdating;

        public RoadDuplicatedMarkVerification(Alignment<P, L, C> alignment, IObservableList<P> source, string entityNameMultiple,
            IEntityDisplayFactory<IEnumerable<P>> displayFac, VerificationOutput.Level severity = VerificationOutput.Level.Error) : base(source,
            entityNameMultiple, displayFac, severity)
        {
            Alignment = alignment;
            RaisePropertyChanged(nameof(Alignment));
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // The base constructor calls this before Alignment is assigned, hence the null guard.
            // While the alignment is updating, every change is ignored, so no half-updated marks
            // are reported.
            if (Alignment == null || IsUpdating) return; // return if Alignment == null, for method called in the base constructor!
            // When updating ends, duplicates are recomputed once to catch edits skipped during the
            // update.
            if (args.PropertyName == nameof(IsUpdating) && !IsUpdating)
            {
                RaisePropertyChanged(nameof(DuplicateMarks));
            }

            // Only DuplicateMarks changes reach the base logic, so other property changes never
            // rebuild the outputs.
            if (args.PropertyName == nameof(DuplicateMarks))
            {
                base.OnMyPropertyChanged(sender, args);
            }
        }
    }
}
