/*
 * Lets a group of move entities act as one item in a batch move. ShouldMove reports the value the
 * children share, and setting it pushes the value down to every child. DoMove forwards one offset
 * to each child. Subclasses supply Name and fill SubItems.
 */
using System.Collections.ObjectModel;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.ActionsManager.Actions;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.MiTS.Common.VM.BatchMove
{
    public abstract class CompositeMoveEntity : ObservableObject, IMoveEntity
    {
        [Delegator(nameof(SubItems), "**items**", nameof(ShouldMove))]
        public bool? ShouldMove
        {
            get
            {
                // Distinct collapses equal child values, and exactly one distinct value is
                // returned as is. For example, children true, true give true, while true, false or
                // an empty SubItems give null.
                var values = SubItems.Select((i) => i.ShouldMove).Distinct();
                if (values.CountEquals(1))
                    return values.Single();

                return null;
            }
            set
            {
                foreach (var act in SubItems)
                    act.ShouldMove = value;

                // Raised only after every child has been set, so a listener that reads ShouldMove
                // sees the new common value.
                RaisePropertyChanged(nameof(ShouldMove));
            }
        }

        /// <summary>
        /// ShouldMove is not checked here; each child receives the same offset.
        /// </summary>
        public void DoMove(PointD singleOffset)
        {
            foreach (var act in SubItems)
            {
                act.DoMove(singleOffset);
            }
        }

        public abstract string Name { get; }

        public ObservableCollection<IMoveEntity> SubItems { get; protected set; }
    }
}
