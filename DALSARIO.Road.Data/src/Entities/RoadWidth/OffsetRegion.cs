/*
 * A width segment between two OffsetPoints along the road, with interpolation of width at any
 * chainage between them. Any property change of either point, and a change of transition type, is
 * forwarded as RegionChanged. RoadOffsetItem turns that into its own change event. Transition
 * status, ratio and type are derived from the point widths and chainages, and serialization stores
 * both points followed by the effective type.
 */
using System;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    public class OffsetRegion : ObservableObject, IMESSerializable
    {
        public OffsetRegion()
        { }

        public OffsetRegion(OffsetPoint from, OffsetPoint to)
        {
            From = from;
            To = to;
        }

        public event EventHandler RegionChanged;

        /// <summary>
        /// The parameters are optional so this can serve as a PropertyChanged handler and also be
        /// called bare. The sender is always replaced by this region.
        /// </summary>
        private void RaiseRegionChanged(object sender = null, System.EventArgs e = null) =>
            RegionChanged?.Invoke(this, System.EventArgs.Empty);

        public OffsetPoint From
        {
            get { return Get<OffsetPoint>(); }
            // Unhooks the old point before storing the new one, so a replaced point no longer
            // raises this region's event.
            set
            {
                if (From != null)
                {
                    From.PropertyChanged -= RaiseRegionChanged;
                }
                Set(value);
                if (From != null)
                {
                    From.PropertyChanged += RaiseRegionChanged;
                }
            }
        }

        public OffsetPoint To
        {
            get { return Get<OffsetPoint>(); }
            set
            {
                if (To != null)
                {
                    To.PropertyChanged -= RaiseRegionChanged;
                }
                Set(value);
                if (To != null)
                {
                    To.PropertyChanged += RaiseRegionChanged;
                }
            }
        }

        [Delegator(nameof(From), nameof(OffsetPoint.Width))]
        [Delegator(nameof(To), nameof(OffsetPoint.Width))]
        public bool IsTransition { get { return From?.Width != To?.Width; } }

        [Delegator(nameof(IsTransition))]
        public TransitionType TransitionType
        {
            // A zero ratio, meaning no width change, always reads as Constant. Otherwise a stored
            // default enum value reads as Linear.
            get
            {
                if (Ratio == 0) return TransitionType.Constant;
                TransitionType type = Get<TransitionType>();
                if (type == default(TransitionType)) type = TransitionType.Linear;
                return type;
            }
            set
            { if (Set(value)) RaiseRegionChanged(); }
        }

        [Delegator(nameof(IsTransition))]
        [Delegator(nameof(From), nameof(OffsetPoint.Chainage))]
        [Delegator(nameof(From), nameof(OffsetPoint.Width))]
        [Delegator(nameof(To), nameof(OffsetPoint.Chainage))]
        [Delegator(nameof(To), nameof(OffsetPoint.Width))]
        public double Ratio
        {
            // Chainage length per unit of width change: from (100, 3.0) to (160, 3.5) gives 60 /
            // 0.5 = 120.
            get
            {
                if (!IsTransition) return 0;
                double diff = Math.Abs(To.Width - From.Width);
                if (diff == 0) return 0;
                return (To.Chainage - From.Chainage) / diff;
            }
        }

        public double WidthAt(double chainage)
        {
            double diff;
            // CubicReverse eases with t²(3 − 2t) on the fraction t of the region covered. From (0,
            // 3.0) to (100, 4.0) at chainage 25 it gives 3.15625, against 3.25 for the linear
            // case.
            if (TransitionType == TransitionType.CubicReverse)
            {
                double fromCh = chainage - From.Chainage;
                double toCh = To.Chainage - From.Chainage;
                diff = (To.Width - From.Width) * fromCh * fromCh / (toCh * toCh) * (3 - 2 * fromCh / toCh);
            }
            else
            {
                diff = (chainage - From.Chainage) / (To.Chainage - From.Chainage) * (double)(To.Width - From.Width);
            }
            return From.Width + diff;
        }

        public override string ToString() => $"[{From}, {To}]";

        uint IMESSerializable.Version { get { return 1; } }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(From);
            writer.Write(To);
            // The effective type is written, so a region without width change is stored as
            // Constant.
            writer.Write(TransitionType);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            From = reader.ReadObject<OffsetPoint>();
            To = reader.ReadObject<OffsetPoint>();
            TransitionType = reader.ReadEnum<TransitionType>();
        }
    }
}
