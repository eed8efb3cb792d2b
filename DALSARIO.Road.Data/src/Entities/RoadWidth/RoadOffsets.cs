/*
 * Holds the offset items of the left and right side of a road and sums their widths at a chainage.
 * Enumeration yields the left items, then the right items. OffsetsChanged subscribes handlers to
 * both sides, and IsInitial turns false on the first collection change of either side after
 * construction. GetGeometryChainages gathers the chainages where any item's width starts or stops
 * changing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    public static class RoadOffsetItemExtensions
    {
        public static Width TotalWidthInside(this RoadOffsetsSide offsets, RoadOffsetItem item, double chainage)
        {
            // For a fill-side verge the sum also stops at the first cut-side drain reserve, so
            // that reserve and everything outward of it are left out. An item not on the side sums
            // the whole side.
            if (item is FillsideVerge)
            {
                var w = new Width();
                foreach (var o in offsets.TakeWhile(o => o != item && !(o is CutsideDrainReserve)))
                {
                    w = w.Add(o.WidthAt(chainage));
                }
                return w;
            }
            else
            {
                Width dw = new Width();
                foreach (var i in offsets.TakeWhile(o => o != item))
                {
                    dw = dw.Add(i.WidthAt(chainage));
                }
                return dw;
            }
        }

        public static Width TotalWidth(this RoadOffsetsSide offsets, RoadOffsetItem item, double chainage)
        {
            // Adds the item's own width to the width inside it.
            return offsets.TotalWidthInside(item, chainage).Add(item.WidthAt(chainage));
        }

        public static Width CarriagewayWidth(this RoadOffsetsSide offsets, double chainage)
        {
            Width w = new Width();
            foreach (var i in offsets.Carriageways)
            {
                w = w.Add(i.WidthAt(chainage));
            }
            return w;
        }

    }
    public class RoadOffsets : ObservableObject, IEnumerable<RoadOffsetItem>, IMESSerializable
    {
        public RoadOffsetsSide Left { get; }

        public RoadOffsetsSide Right { get; }

        public bool IsInitial { get; set; }

        public RoadOffsets()
        {
            Left = new RoadOffsetsSide();
            Right = new RoadOffsetsSide();

            RaisePropertyChanged(nameof(Left));
            RaisePropertyChanged(nameof(Right));
            // Set before the handlers are attached, so building the sides does not clear it.
            IsInitial = true;

            Left.CollectionChanged += (o, e) => IsInitial = false;
            Right.CollectionChanged += (o, e) => IsInitial = false;

        }

        public event EventHandler OffsetsChanged
        {
            add
            {
                Left.RoadOffsetsChanged += value;
                Right.RoadOffsetsChanged += value;
            }
            remove
            {
                Left.RoadOffsetsChanged -= value;
                Right.RoadOffsetsChanged -= value;
            }
        }

        public RoadOffsetsSide GetOffsets(RoadOffsetItem item)
        {
            // An item found on neither side is treated as a right-side item.
            if (Left.Contains(item)) return Left;
            return Right;
        }

        public Width WidthInside(RoadOffsetItem item, double chainage)
        {
            // Same sum as TotalWidthInside, but without the fill-side verge rule.
            return GetOffsets(item)
                .TakeWhile(i => i != item)
                .Aggregate(new Width(0), (w, i) => w.Add(i.WidthAt(chainage)));
        }

        public Width TotalWidth(RoadOffsetItem item, double chainage)
        {
            return WidthInside(item, chainage).Add(item.WidthAt(chainage));
        }

        public SortedSet<double> GetGeometryChainages()
        {
            // Zero is always present, and the sorted set drops duplicates such as a chainage
            // shared by two regions.
            SortedSet<double> chainages = new SortedSet<double> { 0 };
            foreach (var region in Left.Concat(Right).SelectMany(i => i.Offsets))
            {
                if (!region.IsTransition) continue;
                chainages.Add(region.From.Chainage);

                // Add sample points to the geometry for cubic constructions.
                if (region.TransitionType == TransitionType.CubicReverse)
                {
                    // Adds nine interior points at tenths, so a cubic region 100→200 adds 110
                    // through 190.
                    var chainageStep = (region.To.Chainage - region.From.Chainage) / 10;

                    for (int i = 1; i < 10; i++)
                    {
                        chainages.Add(region.From.Chainage + chainageStep * i);
                    }
                }

                chainages.Add(region.To.Chainage);
            }
            return chainages;
        }

        public IEnumerator<RoadOffsetItem> GetEnumerator()
        {
            return Left.Concat(Right).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region Serialization

        uint IMESSerializable.Version { get { return 2; } }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Left);
            writer.Write(Right);
            writer.Write(IsInitial);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(Left);
            reader.ReadObject(Right);
            // Version 1 streams end after the sides, leaving IsInitial unchanged.
            if (version == 1) return;

            IsInitial = reader.ReadBoolean();
        }

        #endregion Serialization

        public void UpdateTotalLength(double length)
        {
            Left.UpdateTotalLength(length);
            Right.UpdateTotalLength(length);
            // One notice through Left reaches every OffsetsChanged subscriber, since that event
            // subscribes each handler to both sides.
            Left.RaiseOffsetsChanged(null, null);
        }

        /// <summary>
        /// Same trim of both sides, without any change notice.
        /// </summary>
        public void UpdateTotalLengthWithoutRaising(double length)
        {
            Left.UpdateTotalLength(length);
            Right.UpdateTotalLength(length);
        }
    }
}
