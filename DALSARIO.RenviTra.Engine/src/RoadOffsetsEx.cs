/*
 * Holds the cross-section components on the left and right side of a road: an optional median,
 * shoulder, verge and drain reserve per side, plus a list of carriageways per side. GetLeftOffsets
 * and GetRightOffsets yield each side in a fixed order: median, carriageways, shoulder, verge,
 * drain reserve. The lookup, count and width methods all walk that order, and the cumulative lane
 * width depends on it. The Add methods either create a component or extend an existing one with
 * subrows, then raise OffsetsChanged, as Remove does too. Serialize and Deserialize keep a fixed
 * binary layout of presence flags, counts and component data.
 */
namespace DALSARIO.RenviTra.Engine
{
    using DALSARIO.Utilities.Interface;
    using System;
    using System.Collections.Generic;
    using System.Linq;

 
        /// <summary>
        /// Copying goes through Copy.CopyObject; the rest of the class manages the per-side
        /// component slots.
        /// </summary>
        public class RoadOffsetsEx : IMESCopy<RoadOffsetsEx>, IMESSerialize
        {
            public void CopyTo(RoadOffsetsEx target)
            {
                // The source is passed first and the target second, so CopyFrom swaps the same
                // call's arguments to fill this instance.
                DALSARIO.Utilities.Interface.Copy.CopyObject<RoadOffsetsEx>(this, target);
            }

            public void CopyFrom(RoadOffsetsEx source)
            {
                DALSARIO.Utilities.Interface.Copy.CopyObject<RoadOffsetsEx>(source, this);
            }
            /// <summary>
            /// Raised after each Add and Remove call. Trim, SerializationHelper and Deserialize
            /// change components without raising it.
            /// </summary>
            public event EventHandler OffsetsChanged;
            private void RaiseOffsetsChanged()
            {
                OffsetsChanged?.Invoke(this, new EventArgs());
            }


            /// <summary>
            /// Each side has at most one of each of these. A later Add for the same slot must use
            /// the same id or it throws.
            /// </summary>
            private RoadOffsetBaseEx MedianLHS;
            private RoadOffsetBaseEx ShoulderLHS;
            private RoadOffsetBaseEx VergeLHS;
            private RoadOffsetBaseEx DrainReserveLHS;

            private RoadOffsetBaseEx MedianRHS;
            private RoadOffsetBaseEx ShoulderRHS;
            private RoadOffsetBaseEx VergeRHS;
            private RoadOffsetBaseEx DrainReserveRHS;

            /// <summary>
            /// Each side may hold several carriageways, found by ID and kept in insertion order.
            /// </summary>
            private IList<RoadOffsetBaseEx> CarriagewayLHS = new List<RoadOffsetBaseEx>(1);
            private IList<RoadOffsetBaseEx> CarriagewayRHS = new List<RoadOffsetBaseEx>(1);

            /// <summary>
            /// This is a lazy iterator, so each enumeration rereads the current fields and list.
            /// Count, the indexer and Contains therefore always see the latest state but walk the
            /// side again on every call.
            /// </summary>
            public IEnumerable<RoadOffsetBaseEx> GetLeftOffsets()
            {
                if (MedianLHS != null)
                {
                    yield return MedianLHS;
                }
                foreach (RoadOffsetBaseEx r in CarriagewayLHS)
                {
                    yield return r;
                }
                if (ShoulderLHS != null)
                {
                    yield return ShoulderLHS;
                }
                if (VergeLHS != null)
                {
                    yield return VergeLHS;
                }
                if (DrainReserveLHS != null)
                {
                    yield return DrainReserveLHS;
                }
            }

            /// <summary>
            /// Same order as the left side: median, carriageways, shoulder, verge, drain reserve.
            /// </summary>
            public IEnumerable<RoadOffsetBaseEx> GetRightOffsets()
            {
                if (MedianRHS != null)
                {
                    yield return MedianRHS;
                }
                foreach (RoadOffsetBaseEx r in CarriagewayRHS)
                {
                    yield return r;
                }
                if (ShoulderRHS != null)
                {
                    yield return ShoulderRHS;
                }
                if (VergeRHS != null)
                {
                    yield return VergeRHS;
                }
                if (DrainReserveRHS != null)
                {
                    yield return DrainReserveRHS;
                }
            }

            /// <summary>
            /// Any direction other than Left is treated as Right.
            /// </summary>
            public IEnumerable<RoadOffsetBaseEx> GetOffsets(RoadOffsetDirection direction)
            {
                if (direction == RoadOffsetDirection.Left)
                {
                    return GetLeftOffsets();
                }
                return GetRightOffsets();
            }

            public bool Contains(RoadOffsetBaseEx road, out RoadOffsetDirection dir)
            {
                // The left side is checked first. Enumerable.Contains compares with the type's
                // default equality.
                if (GetLeftOffsets().Contains(road))
                {
                    dir = RoadOffsetDirection.Left;
                    return true;
                }
                if (GetRightOffsets().Contains(road))
                {
                    dir = RoadOffsetDirection.Right;
                    return true;
                }
                // The out parameter must be assigned even when nothing matches, so Left is set as
                // a filler; callers must rely on the return value.
                dir = RoadOffsetDirection.Left;
                return false;
            }

            public bool Contains(string id, out RoadOffsetDirection dir)
            {
                // Matches by ID rather than by object, checking the left side first.
                if (GetLeftOffsets().Any(x => x.ID == id))
                {
                    dir = RoadOffsetDirection.Left;
                    return true;
                }
                if (GetRightOffsets().Any(x => x.ID == id))
                {
                    dir = RoadOffsetDirection.Right;
                    return true;
                }
                dir = RoadOffsetDirection.Left;
                return false;
            }

            /// <summary>
            /// Number of Road Offsets
            /// </summary>
            public int Count
            {
                // Enumerates both sides in full on each read, and an empty container gives 0.
                get { return GetLeftOffsets().Count() + GetRightOffsets().Count(); }
            }

            public RoadOffsetBaseEx this[string id]
            {
                get
                {
                    // If the same ID exists on both sides, the left component is returned; an
                    // unknown ID returns null.
                    if (GetLeftOffsets().Any(x => x.ID == id))
                    {
                        return GetLeftOffsets().FirstOrDefault(x => x.ID == id);
                    }
                    if (GetRightOffsets().Any(x => x.ID == id))
                    {
                        return GetRightOffsets().FirstOrDefault(x => x.ID == id);
                    }
                    return null;
                }
            }


            public IList<RoadOffsetBaseEx> ToList()
            {
                // Builds a new list with the left side in order followed by the right, so changing
                // the list does not change the container.
                List<RoadOffsetBaseEx> roads = GetLeftOffsets().ToList();
                roads.AddRange(GetRightOffsets().ToList());
                return roads;
            }

            public RoadOffsetBaseEx AddMedian(RoadOffsetDirection direction, string id, double defaultLength, double width, int subrow)
            {
                if (direction == RoadOffsetDirection.Left)
                {
                    // A median already on this side is extended rather than replaced.
                    if (MedianLHS != null)
                    {
                        if (id != MedianLHS.ID)
                        {
                            // A second median with a different id on the same side is rejected.
                            throw new RoadOffsetDuplicateLaneError();
                        }
                        // Only subrows created by AddSubrow get the new width. If the count goes
                        // from 2 to 3, only index 2 is set, with the same start and end width, and
                        // existing subrows keep theirs.
                        int prevSubrowCount = MedianLHS.SubrowCount;
                        MedianLHS.AddSubrow(subrow);
                        for (; prevSubrowCount < MedianLHS.SubrowCount; prevSubrowCount++)
                        {
                            MedianLHS.UpdateSubrowWidth(prevSubrowCount, width, width);
                        }
                        // The last element the component enumerates has its end chainage set to
                        // defaultLength.
                        MedianLHS.Last().ChainageEnd = defaultLength;
                    }
                    else
                    {
                        // A new median has a constant width, since start and end offsets are both
                        // set to width.
                        MedianLHS = new Median2(id, defaultLength) { OffsetStart = width, OffsetEnd = width };
                    }
                    RaiseOffsetsChanged();
                    return MedianLHS;
                }
                // The right side follows the same steps as the left, using the right-hand field.
                if (MedianRHS != null)
                {
                    if (id != MedianRHS.ID)
                    {
                        throw new RoadOffsetDuplicateLaneError();
                    }
                    int prevSubrowCount = MedianRHS.SubrowCount;
                    MedianRHS.AddSubrow(subrow);
                    for (; prevSubrowCount < MedianRHS.SubrowCount; prevSubrowCount++)
                    {
                        MedianRHS.UpdateSubrowWidth(prevSubrowCount, width, width);
                    }
                    MedianRHS.Last().ChainageEnd = defaultLength;
                }
                else
                {
                    MedianRHS = new Median2(id, defaultLength) { OffsetStart = width, OffsetEnd = width };
                }
                RaiseOffsetsChanged();
                return MedianRHS;
            }

            public RoadOffsetBaseEx AddCarriageway(RoadOffsetDirection direction, string id, double defaultLength, double width, int subrow)
            {
                if (direction == RoadOffsetDirection.Left)
                {
                    // Carriageways are matched by id within this side's list. A match is extended
                    // with subrows, and no match appends a new carriageway.
                    if (CarriagewayLHS.Any(x => x.ID == id))
                    {
                        // Single throws if the list holds this id more than once.
                        RoadOffsetBaseEx leftLane = CarriagewayLHS.Single(x => x.ID == id);
                        if (id != leftLane.ID)
                        {
                            throw new RoadOffsetDuplicateLaneError();
                        }
                        // As for the median, only subrows added by AddSubrow get the constant
                        // width, and the last element's end chainage becomes defaultLength.
                        int prevSubrowCount = leftLane.SubrowCount;
                        leftLane.AddSubrow(subrow);
                        for (; prevSubrowCount < leftLane.SubrowCount; prevSubrowCount++)
                        {
                            leftLane.UpdateSubrowWidth(prevSubrowCount, width, width);
                        }
                        leftLane.Last().ChainageEnd = defaultLength;
                        RaiseOffsetsChanged();
                        return leftLane;
                    }
                    // The new carriageway goes at the end of the list, so it is placed after any
                    // existing carriageways in the side's order, and Last returns it.
                    CarriagewayLHS.Add(new CarriageWay2(id, defaultLength) { OffsetStart = width, OffsetEnd = width });
                    RaiseOffsetsChanged();
                    return CarriagewayLHS.Last();
                }
                // The right side repeats the left-side steps using CarriagewayRHS.
                if (CarriagewayRHS.Any(x => x.ID == id))
                {
                    RoadOffsetBaseEx rightLane = CarriagewayRHS.Single(x => x.ID == id);
                    if (id != rightLane.ID)
                    {
                        throw new RoadOffsetDuplicateLaneError();
                    }
                    int prevSubrowCount = rightLane.SubrowCount;
                    rightLane.AddSubrow(subrow);
                    for (; prevSubrowCount < rightLane.SubrowCount; prevSubrowCount++)
                    {
                        rightLane.UpdateSubrowWidth(prevSubrowCount, width, width);
                    }
                    rightLane.Last().ChainageEnd = defaultLength;
                    RaiseOffsetsChanged();
                    return rightLane;
                }
                CarriagewayRHS.Add(new CarriageWay2(id, defaultLength) { OffsetStart = width, OffsetEnd = width });
                RaiseOffsetsChanged();
                return CarriagewayRHS.Last();
            }

            public RoadOffsetBaseEx AddShoulder(RoadOffsetDirection direction, string id, double defaultLength, double width, int subrow)
            {
                if (direction == RoadOffsetDirection.Left)
                {
                    // The shoulder follows the median pattern: extend the existing component if
                    // the id matches, throw if it differs, otherwise create one with a constant
                    // width.
                    if (ShoulderLHS != null)
                    {
                        if (id != ShoulderLHS.ID)
                        {
                            throw new RoadOffsetDuplicateLaneError();
                        }
                        int prevSubrowCount = ShoulderLHS.SubrowCount;
                        ShoulderLHS.AddSubrow(subrow);
                        for (; prevSubrowCount < ShoulderLHS.SubrowCount; prevSubrowCount++)
                        {
                            ShoulderLHS.UpdateSubrowWidth(prevSubrowCount, width, width);
                        }
                        ShoulderLHS.Last().ChainageEnd = defaultLength;
                    }
                    else
                    {
                        ShoulderLHS = new Shoulder2(id, defaultLength) { OffsetStart = width, OffsetEnd = width };
                    }
                    RaiseOffsetsChanged();
                    return ShoulderLHS;
                }
                // Right-side shoulder, same steps as the left.
                if (ShoulderRHS != null)
                {
                    if (id != ShoulderRHS.ID)
                    {
                        throw new RoadOffsetDuplicateLaneError();
                    }
                    int prevSubrowCount = ShoulderRHS.SubrowCount;
                    ShoulderRHS.AddSubrow(subrow);
                    for (; prevSubrowCount < ShoulderRHS.SubrowCount; prevSubrowCount++)
                    {
                        ShoulderRHS.UpdateSubrowWidth(prevSubrowCount, width, width);
                    }
                    ShoulderRHS.Last().ChainageEnd = defaultLength;
                }
                else
                {
                    ShoulderRHS = new Shoulder2(id, defaultLength) { OffsetStart = width, OffsetEnd = width };
                }
                RaiseOffsetsChanged();
                return ShoulderRHS;
            }

            public RoadOffsetBaseEx AddVerge(RoadOffsetDirection direction, string id, double defaultLength, double width, int subrow)
            {
                if (direction == RoadOffsetDirection.Left)
                {
                    // The verge follows the same pattern as the median and shoulder, using the
                    // verge fields.
                    if (VergeLHS != null)
                    {
                        if (id != VergeLHS.ID)
                        {
                            throw new RoadOffsetDuplicateLaneError();
                        }
                        int prevSubrowCount = VergeLHS.SubrowCount;
                        VergeLHS.AddSubrow(subrow);
                        for (; prevSubrowCount < VergeLHS.SubrowCount; prevSubrowCount++)
                        {
                            VergeLHS.UpdateSubrowWidth(prevSubrowCount, width, width);
                        }
                        VergeLHS.Last().ChainageEnd = defaultLength;
                    }
                    else
                    {
                        VergeLHS = new Verge2(id, defaultLength) { OffsetStart = width, OffsetEnd = width };
                    }
                    RaiseOffsetsChanged();
                    return VergeLHS;
                }
                // Right-side verge, same steps as the left.
                if (VergeRHS != null)
                {
                    if (id != VergeRHS.ID)
                    {
                        throw new RoadOffsetDuplicateLaneError();
                    }
                    int prevSubrowCount = VergeRHS.SubrowCount;
                    VergeRHS.AddSubrow(subrow);
                    for (; prevSubrowCount < VergeRHS.SubrowCount; prevSubrowCount++)
                    {
                        VergeRHS.UpdateSubrowWidth(prevSubrowCount, width, width);
                    }
                    VergeRHS.Last().ChainageEnd = defaultLength;
                }
                else
                {
                    VergeRHS = new Verge2(id, defaultLength) { OffsetStart = width, OffsetEnd = width };
                }
                RaiseOffsetsChanged();
                return VergeRHS;
            }

            public RoadOffsetBaseEx AddDrainReserve(RoadOffsetDirection direction, string id, double defaultLength, double width, int subrow)
            {
                if (direction == RoadOffsetDirection.Left)
                {
                    // The side's field is passed by ref, so one helper can fill either slot.
                    return AddDrainReserve(ref DrainReserveLHS, id, defaultLength, width, subrow);
                }
                return AddDrainReserve(ref DrainReserveRHS, id, defaultLength, width, subrow);
            }

            private RoadOffsetBaseEx AddDrainReserve(ref RoadOffsetBaseEx field, string id, double defaultLength, double width, int subrow)
            {
                // Unlike the other Add methods, a drain reserve is never extended: any existing
                // one on the side throws, whatever its id.
                if (field != null)
                {
                    throw new RoadOffsetDuplicateLaneError();
                }
                // Assigning through ref writes straight into DrainReserveLHS or DrainReserveRHS.
                field = new DrainReserve(id, defaultLength) { OffsetStart = width, OffsetEnd = width };
                RaiseOffsetsChanged();
                return field;
            }


            public bool Remove(RoadOffsetBaseEx road)
            {
                RoadOffsetDirection direction;
                // Contains finds which side holds the object, so only that side's slots are
                // cleared.
                if (Contains(road, out direction))
                {
                    if (direction == RoadOffsetDirection.Left)
                    {
                        // Slots are compared with ==, and each match is set to null, which drops
                        // the component from the side's enumeration.
                        if (MedianLHS == road)
                        {
                            MedianLHS = null;
                        }
                        if (ShoulderLHS == road)
                        {
                            ShoulderLHS = null;
                        }
                        if (VergeLHS == road)
                        {
                            VergeLHS = null;
                        }
                        if (DrainReserveLHS == road)
                        {
                            DrainReserveLHS = null;
                        }
                        if (CarriagewayLHS.Contains(road))
                        {
                            CarriagewayLHS.Remove(road);
                        }
                    }
                    else
                    {
                        if (MedianRHS == road)
                        {
                            MedianRHS = null;
                        }
                        if (ShoulderRHS == road)
                        {
                            ShoulderRHS = null;
                        }
                        if (VergeRHS == road)
                        {
                            VergeRHS = null;
                        }
                        if (DrainReserveRHS == road)
                        {
                            DrainReserveRHS = null;
                        }
                        if (CarriagewayRHS.Contains(road))
                        {
                            CarriagewayRHS.Remove(road);
                        }
                    }
                }
                // OffsetsChanged is raised after this step.
                RaiseOffsetsChanged();
                return true;
            }

            public void GetWidthTotal(RoadOffsetDirection direction, double chainage, out double beforeWidth, out double afterWidth)
            {
                beforeWidth = afterWidth = 0;
                // The before and after widths of every component on the side are summed
                // separately. For example, a carriageway of 3.5/3.5 and a shoulder of 1.0/1.5 give
                // 4.5/5.0; an empty side gives 0/0.
                foreach (var road in direction == RoadOffsetDirection.Left ? GetLeftOffsets() : GetRightOffsets())
                {
                    double roadWidthBefore, roadWidthAfter;
                    road.Width(chainage, out roadWidthBefore, out roadWidthAfter);
                    beforeWidth += roadWidthBefore;
                    afterWidth += roadWidthAfter;
                }

            }

            public void GetMaxWidthTotal(RoadOffsetDirection direction, double chainage, out double width)
            {
                double before, after;
                GetWidthTotal(direction, chainage, out before, out after);
                // Takes the larger of the two totals, so 4.5/5.0 gives 5.0.
                width = Math.Max(before, after);
            }


            public bool GetMedianWidth(RoadOffsetDirection direction, double chainage, out double widthBefore, out double widthAfter)
            {
                // Both widths stay 0 and false is returned when the side has no median.
                widthBefore = widthAfter = 0;
                if (direction == RoadOffsetDirection.Left)
                {
                    if (MedianLHS != null)
                    {
                        MedianLHS.Width(chainage, out widthBefore, out widthAfter);
                        return true;
                    }
                    return false;
                }
                if (MedianRHS != null)
                {
                    MedianRHS.Width(chainage, out widthBefore, out widthAfter);
                    return true;
                }
                return false;
            }

            public void GetCarriagewayWidth(RoadOffsetDirection direction, double chainage, out double beforeWidth, out double afterWidth)
            {
                beforeWidth = afterWidth = 0;
                // Only carriageways are summed. A side without any leaves both widths at 0, and no
                // flag is returned.
                foreach (var road in direction == RoadOffsetDirection.Left ? CarriagewayLHS : CarriagewayRHS)
                {
                    double widthBefore, widthAfter;
                    road.Width(chainage, out widthBefore, out widthAfter);
                    beforeWidth += widthBefore;
                    afterWidth += widthAfter;
                }
            }

            public bool GetShoulderWidth(RoadOffsetDirection direction, double chainage, out double beforeWidth, out double afterWidth)
            {
                beforeWidth = afterWidth = 0.0;
                // The shoulder is picked by side, and a missing one returns false with zero
                // widths.
                var road = direction == RoadOffsetDirection.Left ? ShoulderLHS : ShoulderRHS;
                if (road == null)
                {
                    return false;
                }
                road.Width(chainage, out beforeWidth, out afterWidth);
                return true;

            }

            public bool GetVergeWidth(RoadOffsetDirection direction, double chainage, out double beforeWidth, out double afterWidth)
            {
                beforeWidth = afterWidth = 0.0;
                // The verge is picked by side, and a missing one returns false with zero widths.
                var road = direction == RoadOffsetDirection.Left ? VergeLHS : VergeRHS;
                if (road == null)
                {
                    return false;
                }
                road.Width(chainage, out beforeWidth, out afterWidth);
                return true;
            }

            public bool GetDrainReserveWidth(RoadOffsetDirection direction, double chainage, out double widthBefore, out double widthAfter)
            {
                // A missing drain reserve returns false with zero widths.
                widthBefore = widthAfter = 0.0;
                if (direction == RoadOffsetDirection.Left)
                {
                    if (DrainReserveLHS != null)
                    {
                        DrainReserveLHS.Width(chainage, out widthBefore, out widthAfter);
                        return true;
                    }
                    return false;
                }
                if (DrainReserveRHS != null)
                {
                    DrainReserveRHS.Width(chainage, out widthBefore, out widthAfter);
                    return true;
                }
                return false;

            }

            public void GetLaneTotalWidth(RoadOffsetDirection direction, RoadOffsetBaseEx lane, double chainage, out double beforeWidth, out double afterWidth)
            {
                beforeWidth = afterWidth = 0;
                var side = direction == RoadOffsetDirection.Left ? GetLeftOffsets() : GetRightOffsets();
                // Sums widths in side order up to and including lane. For example, a median of 2,
                // a carriageway of 3.5 and a shoulder of 1 give 5.5 for the carriageway. If lane
                // is not on this side, the whole side is summed.
                foreach (var road in side)
                {
                    double roadWidthBefore, roadWidthAfter;
                    road.Width(chainage, out roadWidthBefore, out roadWidthAfter);
                    beforeWidth += roadWidthBefore;
                    afterWidth += roadWidthAfter;
                    if (road == lane)
                    {
                        break;
                    }
                }
            }


            public void GetLaneTotalWidth(RoadOffsetBaseEx lane, double chainage, out double beforeWidth, out double afterWidth)
            {
                beforeWidth = afterWidth = 0;
                var roads = GetLeftOffsets();
                // The left side takes precedence. A lane found on neither side leaves both widths
                // at 0.
                if (!roads.Contains(lane))
                {
                    roads = GetRightOffsets();
                    if (!roads.Contains(lane))
                    {
                        return;
                    }
                    GetLaneTotalWidth(RoadOffsetDirection.Right, lane, chainage, out beforeWidth, out afterWidth);
                    return;
                }

                GetLaneTotalWidth(RoadOffsetDirection.Left, lane, chainage, out beforeWidth, out afterWidth);
            }

            public void Trim(double length)
            {
                // Every component on both sides gets the new road length. No OffsetsChanged event
                // is raised.
                foreach (RoadOffsetBaseEx road in GetLeftOffsets())
                {
                    road.UpdateRoadLength(length);
                }
                foreach (RoadOffsetBaseEx road in GetRightOffsets())
                {
                    road.UpdateRoadLength(length);
                }
            }

            public static void SerializationHelper(RoadOffsetsEx container, RoadOffsetBaseEx item, RoadOffsetDirection dir)
            {
                // Static, yet it writes the private slots of the container passed in. The item is
                // placed by its Type string: a carriageway is appended, any other known type
                // overwrites its slot, and an unknown type is ignored.
                switch (dir)
                {
                    case RoadOffsetDirection.Left:
                        if(item.Type == RoadOffsetBaseEx.CarriageWayID)
                        {
                            container.CarriagewayLHS.Add(item);
                        }
                        if (item.Type == RoadOffsetBaseEx.VergeID)
                        {
                            container.VergeLHS= item;
                        }
                        if (item.Type == RoadOffsetBaseEx.ShoulderID)
                        {
                            container.ShoulderLHS= item;
                        }
                        if (item.Type == RoadOffsetBaseEx.MedianID)
                        {
                            container.MedianLHS = item;
                        }
                        if (item.Type == RoadOffsetBaseEx.DrainReserveID)
                        {
                            container.DrainReserveLHS = item;
                        }
                        break;
                    case RoadOffsetDirection.Right:
                        if (item.Type == RoadOffsetBaseEx.CarriageWayID)
                        {
                            container.CarriagewayRHS.Add(item);
                        }
                        if (item.Type == RoadOffsetBaseEx.VergeID)
                        {
                            container.VergeRHS= item;
                        }
                        if (item.Type == RoadOffsetBaseEx.ShoulderID)
                        {
                            container.ShoulderRHS= item;
                        }
                        if (item.Type == RoadOffsetBaseEx.MedianID)
                        {
                            container.MedianRHS = item;
                        }
                        if (item.Type == RoadOffsetBaseEx.DrainReserveID)
                        {
                            container.DrainReserveRHS = item;
                        }
                        break;
                }
            }

            public void Serialize(System.IO.BinaryWriter writer)
            {
                // Version 2 layout, in this order: for the left side, then the right, a flag and
                // data for the median, shoulder and verge, followed by the carriageway count and
                // each carriageway. The two drain-reserve flags and data come last.
                int serializerVersion = 2;
                writer.Write(serializerVersion);

                // Each presence flag comes right before its object, so the reader knows whether to
                // construct one.
                var mlhs = MedianLHS != null;
                writer.Write(mlhs);
                MedianLHS?.Serialize(writer);
                var rlhs = ShoulderLHS != null;
                writer.Write(rlhs);
                ShoulderLHS?.Serialize(writer);
                var vlhs = VergeLHS != null;
                writer.Write(vlhs);
                VergeLHS?.Serialize(writer);
                writer.Write(CarriagewayLHS.Count);
                foreach(var c in CarriagewayLHS)
                {
                    c.Serialize(writer);
                }

                var mrhs = MedianRHS != null;
                writer.Write(mrhs);
                MedianRHS?.Serialize(writer);
                var brhs = ShoulderRHS != null;
                writer.Write(brhs);
                ShoulderRHS?.Serialize(writer);
                var vrhs = VergeRHS != null;
                writer.Write(vrhs);
                VergeRHS?.Serialize(writer);
                writer.Write(CarriagewayRHS.Count);
                foreach (var c in CarriagewayRHS)
                {
                    c.Serialize(writer);
                }
                // Drain reserves come after both sides, leaving the version 1 prefix intact so
                // deserialize2 can reuse deserialize1.
                var drl = DrainReserveLHS != null;
                writer.Write(drl);
                DrainReserveLHS?.Serialize(writer);
                var drr = DrainReserveRHS != null;
                writer.Write(drr);
                DrainReserveRHS?.Serialize(writer);
            }

            public void Deserialize(System.IO.BinaryReader reader)
            {
                // The version number is read first and picks the layout.
                int serializerVersion = reader.ReadInt32();
                switch (serializerVersion)
                {
                    case 1:
                        deserialize1(reader);
                        break;
                    case 2:
                        deserialize2(reader);
                        break;
                }
            }

            private void deserialize2(System.IO.BinaryReader reader)
            {
                // Version 2 is version 1 data followed by the two drain-reserve flags and objects.
                deserialize1(reader);

                var drl = reader.ReadBoolean();
                if (drl)
                {
                    DrainReserveLHS = new DrainReserve(reader);

                }
                var drr = reader.ReadBoolean();
                if (drr)
                {
                    DrainReserveRHS = new DrainReserve(reader);
                }
            }

            private void deserialize1(System.IO.BinaryReader reader)
            {
                // Reads in exactly the order Serialize writes. Each component constructor consumes
                // its own bytes from reader, so every flag and object must be read in sequence.
                var mlhs = reader.ReadBoolean();
                if (mlhs)
                {
                    MedianLHS = new Median2(reader);

                }
                var slhs = reader.ReadBoolean();
                if (slhs)
                {
                    ShoulderLHS = new Shoulder2(reader);

                }
                var vlhs = reader.ReadBoolean();
                if (vlhs)
                {
                    VergeLHS = new Verge2(reader);
                }

                // The carriageway list is cleared first, so loaded carriageways replace existing
                // ones rather than adding to them.
                CarriagewayLHS.Clear();
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    CarriageWay2 cw = new CarriageWay2(reader);
                    CarriagewayLHS.Add(cw);
                }

                //RHS
                var mrhs = reader.ReadBoolean();
                if (mrhs)
                {
                    MedianRHS = new Median2(reader);
                }
                var srhs = reader.ReadBoolean();
                if (srhs)
                {
                    ShoulderRHS = new Shoulder2(reader);
                }
                var vrhs = reader.ReadBoolean();
                if (vrhs)
                {
                    VergeRHS = new Verge2(reader);
                }

                // The right carriageways are cleared and reread the same way, using the count
                // written just before them.
                CarriagewayRHS.Clear();
                count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    CarriageWay2 cw = new CarriageWay2(reader);
                    CarriagewayRHS.Add(cw);
                }

            }

        }
}
