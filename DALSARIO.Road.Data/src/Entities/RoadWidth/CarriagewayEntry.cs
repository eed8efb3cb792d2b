/*
 * Entry slot for a carriageway in the chain of road offset entries. Moving it swaps items with a
 * neighbouring carriageway entry, and the entries themselves stay linked in place.
 */
namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    public class CarriagewayEntry : RoadOffsetEntry, MiddleEntry
    {
        public void SetEntry(Carriageway item) => Item = item;

        public override bool CanMoveIn
        {
            get { return Inner is CarriagewayEntry; }
        }

        public override void MoveIn()
        {
            RoadOffsetItem thisItem = Item;
            Item = Inner.Item;
            ((CarriagewayEntry)Inner).SetEntry((Carriageway)thisItem);
        }

        public override bool CanMoveOut
        {
            get { return Outer is CarriagewayEntry; }
        }

        public override void MoveOut()
        {
            RoadOffsetItem thisItem = Item;
            Item = Outer.Item;
            ((CarriagewayEntry)Outer).SetEntry((Carriageway)thisItem);
        }

        /// <summary>
        /// With a carriageway inside, this entry unlinks itself by joining its inner and outer
        /// neighbours. Otherwise it pulls in the outer carriageway's item and removes that entry
        /// recursively. An entry with no carriageway on either side just clears its item.
        /// </summary>
        public override void Remove()
        {
            if (CanMoveIn)
            {
                Inner.Outer = Outer;
            }
            else if (CanMoveOut)
            {
                SetEntry((Carriageway)Outer.Item);
                ((CarriagewayEntry)Outer).Remove();
            }
            else
            {
                base.Remove();
            }
        }
    }
}
