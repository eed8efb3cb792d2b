/*
 * Base for a cross-section element whose width along the road is a contiguous list of
 * OffsetRegions, starting as one constant region at chainage 0. AddOffset and RemoveOffset let
 * neighbouring regions share a single OffsetPoint at their boundary, so moving that point moves
 * both regions. Any region change or list change is raised as OffsetChanged. WidthAt resolves the
 * width at a chainage, including steps at zero-length regions.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Road.Data.Entities.RoadWidth.Parameters;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    public abstract class RoadOffsetItem : ObservableObject, IMESSerializable
    {
        private ObservableCollection<OffsetRegion> _offsets;

        protected RoadOffsetItem(double width = 3.6)
        {
            _offsets = new ObservableCollection<OffsetRegion>();
            _offsets.Add(new OffsetRegion(new OffsetPoint(0, width), new OffsetPoint(0, width)));
            _offsets.Single().RegionChanged += RaiseOffsetChanged;
            Offsets = new ReadOnlyObservableCollection<OffsetRegion>(_offsets);
            // Hooked after the first region is added, so construction itself raises no
            // OffsetChanged.
            _offsets.CollectionChanged += RaiseOffsetChanged;
        }

        public object CutSectionCosmeticMonitor => null;
        public object FillSectionCosmeticMonitor => null;

        protected void RaiseOffsetChanged(object sender, EventArgs e)
        {
            OffsetChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Expects a cut-side drain reserve as sender: both ends of the single region take the sum
        /// of its cut-side dimension. Single throws if there is more than one region.
        /// </summary>
        protected void RaiseOffsetChangedCutside(object sender, EventArgs e)
        {
            var kerbDimensions = (sender as CutsideDrainReserve);
            var width = kerbDimensions.CutSideDimension.sumX();
            _offsets.Single().From.Width = width;
            _offsets.Single().To.Width = width;
            OffsetChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Same for a fill-side verge, using X0 of its fill-side dimension as the constant width.
        /// </summary>
        protected void RaiseOffsetChangedFillside(object sender, EventArgs e)
        {
            var kerbDimensions = (sender as FillsideVerge).FillSideDimension;
            var width = kerbDimensions.X0;
            _offsets.Single().From.Width = width;
            _offsets.Single().To.Width = width;
            OffsetChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler OffsetChanged;

        public string Name
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public ReadOnlyObservableCollection<OffsetRegion> Offsets
        {
            get { return Get<ReadOnlyObservableCollection<OffsetRegion>>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Inserts a zero-length region at index, which must lie in 0..Count. At 0 it ends on
        /// next.From. Elsewhere it starts on previous.To and ends on a fresh copy, which the next
        /// region then starts from. Example: with one region 0→100, AddOffset(1) adds 100→100.
        /// </summary>
        public OffsetRegion AddOffset(int index)
        {
            OffsetRegion previous = index == 0 ? null : Offsets[index - 1];
            OffsetRegion next = index == Offsets.Count ? null : Offsets[index];

            OffsetPoint from = previous == null
                ? new OffsetPoint(next.From.Chainage, next.From.Width)
                : previous.To;

            OffsetPoint to = next == null || previous != null
                ? new OffsetPoint(previous.To.Chainage, previous.To.Width)
                : next.From;

            OffsetRegion region = new OffsetRegion(from, to);
            _offsets.Insert(index, region);
            if (previous != null) previous.To = from;
            if (next != null) next.From = to;

            region.RegionChanged += RaiseOffsetChanged;

            return region;
        }

        public void RemoveOffset(int index)
        {
            if (Offsets.Count == 1)
            {
                throw new InvalidOperationException("At least one offset region must remain");
            }

            // Removing the first region moves the next region's start to 0. Removing a middle one
            // makes the neighbours share previous.To. Removing the last one extends the previous
            // region to the removed region's end.
            OffsetRegion previous = index == 0 ? null : Offsets[index - 1];
            OffsetRegion next = (index + 1) == Offsets.Count ? null : Offsets[index + 1];
            if (next != null)
            {
                if (previous == null) next.From.Chainage = 0;
                else next.From = previous.To;
            }
            if (previous != null)
            {
                if (next == null) previous.To.Chainage = _offsets[index].To.Chainage;
                else previous.To = next.From;
            }

            _offsets[index].RegionChanged -= RaiseOffsetChanged;
            _offsets.RemoveAt(index);
        }

        public Width WidthAt(double chainage)
        {
            // Regions ending before the chainage are skipped. A chainage past the last end is
            // accepted only when equal to three decimals, and it is then snapped to that end.
            var included = Offsets.SkipWhile(o => o.To.Chainage < chainage).ToList();

            if (!included.Any())
            {
                if (Math.Round(Offsets.Last().To.Chainage, 3) == Math.Round(chainage, 3))
                {
                    included = new System.Collections.Generic.List<OffsetRegion> { Offsets.Last() };
                    chainage = Offsets.Last().To.Chainage;
                }
                else
                {
                    throw new ArgumentOutOfRangeException();
                }
            }

            var first = included.First();

            // Inside a region, or at the end of the last one, the width is interpolated. Otherwise
            // the chainage sits exactly on a boundary and the following region decides. Example:
            // 0→100 at 3, then 100→100 from 3 to 4, then 100→200 at 4; at 100 the zero-length
            // region gives the step Width(3, 4).
            if (first.To.Chainage > chainage || first.To.Chainage == chainage && included.CountEquals(1))
            {
                return new Width(first.WidthAt(chainage));
            }
            else
            {
                included = included.Skip(1).ToList();

                if (!included.Any()) throw new ArgumentOutOfRangeException();

                first = included.First();
                if (first.To.Chainage == chainage)
                {
                    return new Width(first.From.Width, first.To.Width);
                }

                return new Width(first.From.Width);
            }
        }

        public virtual double ElevationAdjustment => 0;

        /// <summary>
        /// Drops regions after the first that start beyond the road length and moves the last end
        /// to that length. A last region then left starting at the length with no width change is
        /// removed.
        /// </summary>
        public void UpdateTotalLength(double roadLength)
        {
            foreach (var region in Offsets.Skip(1).ToList())
            {
                if (region.From.Chainage > roadLength) _offsets.Remove(region);
            }
            if (Offsets.Any() && Offsets.Last().To.Chainage != roadLength)
            {
                Offsets.Last().To.SetCHSilent(roadLength);
                if (Offsets.Skip(1).Any() && Offsets.Last().From.Chainage == roadLength && !Offsets.Last().IsTransition)
                {
                    _offsets.Remove(Offsets.Last());
                }
            }
        }

        uint IMESSerializable.Version { get { return 1; } }

        /// <summary>
        /// These range maps and the lane flag are not written by Serialize.
        /// </summary>
        public System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<GeometryItem>> RangeOuter { get; set; }
        public System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<GeometryItem>> RangeInner { get; set; }
        public bool IsInnerMostLane { get; set; }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Name);
            writer.Write(Offsets);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Name = reader.ReadString();
            reader.ReadListIntoCollection(_offsets);
            foreach (var region in _offsets) { region.RegionChanged += RaiseOffsetChanged; }
        }
    }
}
