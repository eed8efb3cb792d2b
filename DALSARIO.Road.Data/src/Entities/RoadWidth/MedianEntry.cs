/*
 * Entry slot holding a Median that never moves: both move checks report false, and both move calls
 * throw NotSupportedException.
 */
namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    public class MedianEntry : RoadOffsetEntry, InnerEntry, IRoadOffsetEntry<Median>
    {
        public void SetEntry(Median item) => Item = item;

        public override bool CanMoveIn
        { get { return false; } }

        public override void MoveIn()
        { throw new System.NotSupportedException(); }

        public override bool CanMoveOut
        { get { return false; } }

        public override void MoveOut()
        { throw new System.NotSupportedException(); }
    }
}
