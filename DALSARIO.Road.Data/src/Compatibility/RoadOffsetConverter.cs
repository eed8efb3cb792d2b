/*
 * Converts road width offsets between the new model's left and right sides and the engine's offset
 * table. Each offset item becomes an engine row, and each of its regions becomes a subrow with
 * start and end chainage, start and end width, and a linear or cubic-reverse transition. Going
 * forward, drain reserves and kerbs are dropped. Going back, engine rows of unlisted types become
 * drain reserves, and the total length is taken from the first left row, or from the first right
 * row when the left side is empty.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Road.Data.Entities.RoadWidth;
using Carriageway = DALSARIO.Road.Data.Entities.RoadWidth.Carriageway;
using DrainReserve = DALSARIO.Road.Data.Entities.RoadWidth.DrainReserve;
using Median = DALSARIO.Road.Data.Entities.RoadWidth.Median;
using RoadOffsets = DALSARIO.Road.Data.Entities.RoadWidth.RoadOffsets;
using Shoulder = DALSARIO.Road.Data.Entities.RoadWidth.Shoulder;
using Verge = DALSARIO.Road.Data.Entities.RoadWidth.Verge;

namespace DALSARIO.Road.Data.Compatibility
{
    public class RoadOffsetConverter
    {
        public RenviTra.Engine.RoadOffsetsEx Convert(RoadOffsets offsets, double roadLength)
        {
            RenviTra.Engine.RoadOffsetsEx result = new RoadOffsetsEx();

            Convert(offsets.Left, result, RoadOffsetDirection.Left, roadLength);
            Convert(offsets.Right, result, RoadOffsetDirection.Right, roadLength);

            return result;
        }

        private void Convert(RoadOffsetsSide source, RenviTra.Engine.RoadOffsetsEx target,
            RoadOffsetDirection direction, double roadLength)
        {
            foreach (var item in source)
            {
                RenviTra.Engine.RoadOffsetBaseEx offset;

                // Each row is created with the arguments 1, 1, 0, and its first subrow is then
                // overwritten by the first region; an item with no regions keeps those values.
                // Drain reserves and kerbs get no engine row, and any other item type throws
                // NotSupportedException.
                if (item is Median) offset = target.AddMedian(direction, item.Name, 1, 1, 0);
                else
                if (item is Carriageway) offset = target.AddCarriageway(direction, item.Name, 1, 1, 0);
                else
                if (item is Shoulder) offset = target.AddShoulder(direction, item.Name, 1, 1, 0);
                else
                if (item is Verge) offset = target.AddVerge(direction, item.Name, 1, 1, 0);
                else if (item is DrainReserve || item is Kerb) continue; else throw new System.NotSupportedException();

                offset.UpdateRoadLength(roadLength);

                // ssch counts subrows. A new row starts with subrow 0, so only the second and
                // later regions add one: for three regions, AddSubrow runs twice and subrows 0, 1
                // and 2 are filled.
                int ssch = 0;

                foreach (OffsetRegion v in item.Offsets)
                {
                    if (ssch > 0) offset.AddSubrow();
                    offset.UpdateSubrowChainage(ssch, v.From.Chainage, v.To.Chainage);
                    offset.UpdateSubrowWidth(ssch, v.From.Width, v.To.Width);
                    // Last() is taken as the subrow just filled; any transition other than cubic
                    // reverse is stored as linear.
                    offset.Last().offsetType =
                        v.TransitionType == TransitionType.CubicReverse ?
                           CurveOffsetType.CubicReverseCurve :
                           CurveOffsetType.Linear;
                    ssch++;
                }

            }
        }

        /// <summary>
        /// Returns the length of the first left row, else of the first right row, else 0 when both
        /// sides are empty. For example, no left rows and a right carriageway of length 500 gives
        /// 500.
        /// </summary>
        private static double GetTotLength(RenviTra.Engine.RoadOffsetsEx roadOffsets)
        {
            List<RenviTra.Engine.RoadOffsetBaseEx> lo = roadOffsets.GetLeftOffsets().ToList();
            if ( lo != null && lo.Count() != 0 )
            {
                return lo.First().Length;
            }
            List<RenviTra.Engine.RoadOffsetBaseEx> ro = roadOffsets.GetRightOffsets().ToList();
            if(ro != null && ro.Count() != 0)
            {
                return ro.First().Length;
            }
            return 0;
        }

        public void Convert(RenviTra.Engine.RoadOffsetsEx old, RoadOffsets target)
        {
            Convert(old.GetLeftOffsets(), target.Left);
            Convert(old.GetRightOffsets(), target.Right);
            // Applied only after both sides have been rebuilt.
            target.UpdateTotalLength(GetTotLength(old));
        }

        /// <summary>
        /// Median, shoulder, verge and drain reserve each fill a single slot, so a second engine
        /// row of the same kind replaces the first. Carriageways are added instead, each passed
        /// int.MaxValue as its position. Any row type not listed falls to the else branch and
        /// becomes a drain reserve.
        /// </summary>
        private void Convert(IEnumerable<RenviTra.Engine.RoadOffsetBaseEx> old, RoadOffsetsSide target)
        {
            foreach (RenviTra.Engine.RoadOffsetBaseEx oldItem in old)
            {
                RoadOffsetItem item;

                if (oldItem is RenviTra.Engine.Median2)
                {
                    item = new Median() {Name = oldItem.ID};
                    target.Median = (Median)item;
                }
                else if (oldItem is RenviTra.Engine.CarriageWay2)
                {
                    item = new Carriageway() {Name = oldItem.ID};
                    target.AddCarriageway((Carriageway) item, int.MaxValue);
                }
                else if (oldItem is RenviTra.Engine.Shoulder2)
                {
                    item = new Shoulder() {Name = oldItem.ID};
                    target.Shoulder = (Shoulder) item;
                }
                else if (oldItem is RenviTra.Engine.Verge2)
                {
                    item = new Verge() {Name = oldItem.ID};
                    target.Verge = (Verge) item;
                }
                else
                {
                    item = new DrainReserve() {Name = oldItem.ID};
                    target.DrainReserve = (DrainReserve) item;
                }

                ConvertSubrows(oldItem, item);
            }
        }

        /// <summary>
        /// The first engine subrow fills the one region a new item starts with; Single throws if
        /// the item has none or several. Each later subrow adds a region at index i and sets only
        /// its end chainage and width, so its start is whatever AddOffset gives it.
        /// </summary>
        private void ConvertSubrows(RenviTra.Engine.RoadOffsetBaseEx old, DALSARIO.Road.Data.Entities.RoadWidth.RoadOffsetItem target)
        {
            int i = 0;

            foreach (RenviTra.Engine.RoadOffsetBaseEx.RoadOffsetValue va in old)
            {
                if (i == 0)
                {
                    target.Offsets.Single().From.Chainage = va.ChainageStart;
                    target.Offsets.Single().From.Width = va.OffsetStart;
                    target.Offsets.Single().To.Chainage = va.ChainageEnd;
                    target.Offsets.Single().To.Width = va.OffsetEnd;
                    target.Offsets.Single().TransitionType =
                        va.offsetType == RenviTra.Engine.CurveOffsetType.CubicReverseCurve ?
                            TransitionType.CubicReverse :
                            TransitionType.Linear;
                }
                else
                {
                    OffsetRegion nv = target.AddOffset(i);
                    nv.To.Chainage = va.ChainageEnd;
                    nv.To.Width = va.OffsetEnd;
                    nv.TransitionType =
                        va.offsetType == RenviTra.Engine.CurveOffsetType.CubicReverseCurve ?
                            TransitionType.CubicReverse :
                            TransitionType.Linear;
                }

                i++;
            }

        }
    }
}
