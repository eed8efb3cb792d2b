/*
 * Generic entry slot that moves by relinking itself in the chain past empty neighbours, rather
 * than by swapping items.
 */
namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    public class MovableEntry<T> : RoadOffsetEntry, IRoadOffsetEntry<T>, IMovableEntry where T : RoadOffsetItem
    {
        public void SetEntry(T item) => Item = item;

        private IMovableEntry PreviousActiveEntry
        {
            // Walks inward over movable entries that hold no item. It stops with null at the chain
            // end or at any non-movable entry, so moves never cross such an entry.
            get
            {
                InnerEntry inner = Inner;
                while (inner != null)
                {
                    if (!(inner is IMovableEntry entry)) return null;
                    if (entry.Item != null) return entry;
                    inner = entry.Inner;
                }
                return null;
            }
        }

        public override bool CanMoveIn { get { return PreviousActiveEntry != null; } }

        /// <summary>
        /// Relinks this entry just inside the nearest occupied movable entry inward, skipping empty
        /// ones.
        /// </summary>
        public override void MoveIn() => MoveTo(PreviousActiveEntry.Inner, PreviousActiveEntry);

        private IMovableEntry NextActiveEntry
        {
            get
            {
                OuterEntry outer = Outer;
                while (outer != null)
                {
                    if (!(outer is IMovableEntry entry)) return null;
                    if (entry.Item != null) return entry;
                    outer = entry.Outer;
                }
                return null;
            }
        }

        public override bool CanMoveOut { get { return NextActiveEntry != null; } }

        /// <summary>
        /// Relinks this entry just outside the nearest occupied movable entry outward.
        /// </summary>
        public override void MoveOut() => MoveTo(NextActiveEntry, NextActiveEntry.Outer);

        /// <summary>
        /// First joins the old neighbours so the gap closes. Each later assignment then sets the
        /// back-link on the new neighbour. Inner must be non-null when this runs.
        /// </summary>
        private void MoveTo(InnerEntry before, OuterEntry after)
        {
            Inner.Outer = Outer;
            Inner = before;
            Outer = after;
        }
    }
}
