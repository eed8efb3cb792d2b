/*
 * Builds and caches 3D polylines for one road: the string line, the widened marked string line,
 * and the inner or outer edges of each offset lane. All of them are sampled at a shared set of
 * chainages merged from the horizontal and vertical alignments, curve widening, road offsets and
 * superelevation. Lane edges are built by offsetting string line segments sideways, joining
 * neighbours at their intersections, cutting out loops and trimming repeated end points, then
 * adding elevations. Alignment, road, superelevation and design parameter events all lead to
 * ClearCache, which empties the cache on a background task. A generation counter stops a build
 * that overlaps a clear from storing its result.
 */
using DALSARIO.RenviTra.Engine;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.EntityEngines.Horizontal;

namespace DALSARIO.Road.Engine.Geometry
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using MiTS.Common.Data;
    using DALSARIO;
    using DALSARIO.Geometry;
    using DALSARIO.Library.Mvvm;
    using DALSARIO.Road.Data.Entities.Horizontal;
    using DALSARIO.Road.Data.Entities.Vertical;
    using DALSARIO.Road.Data.Parameters;
    using DALSARIO.Road.Data.Parameters.Design;
    using DALSARIO.Road.Data.Parameters.Output;
    using DALSARIO.Road.Data.Entities.RoadWidth;
    using DALSARIO.Utilities;
    using DALSARIO.Utilities.Extension;
    using WeakEventManager = System.Windows.WeakEventManager;
    public class RoadGeometries : QueueUpdateObservableObject, IWeakEventListener
    {
        /// <summary>
        /// Source of every alignment, offset, widening and elevation query below, and of the master
        /// parameter passed to the base class.
        /// </summary>
        private readonly RoadStringEngine _road;
        /// <summary>
        /// Set as the constructor's last step, so OnMyPropertyChanged does not clear the cache
        /// while the constructor is still raising its own property changes.
        /// </summary>
        private readonly bool _isInitialized;
        /// <summary>
        /// Null means the chainages must be rebuilt. It is read and written only under the lock on
        /// _geometryCache, and ClearCache resets it together with the geometry entries.
        /// </summary>
        private SortedSet<double> _chainagesChache;

        #region Parameters

        private PlatformSettings PlatformParams { get; set; }

        public HorizontalOutputParams HorOutputParam { get; }

        private DesignParams DesignParams { get; }

        private VerticalAlignmentParams VerticalParams { get; }

        private CurveWideningsData CurveWideningsData { get; }

        #endregion

        public RoadGeometries(RoadStringEngine road, PlatformSettings platformParams,
            HorizontalOutputParams horOutputParam)
            : base(road.MasterParameter)
        {
            _road = road;

            PlatformParams = platformParams; RaisePropertyChanged(nameof(PlatformParams));
            HorOutputParam = horOutputParam; RaisePropertyChanged(nameof(HorOutputParam));
            DesignParams = road.DesignParams;
            VerticalParams = road.DesignParams.Vertical;
            CurveWideningsData = road.DesignParams.RoadWidth.CurveWideningsData;
            // These += subscriptions hold strong references from the road's sub-objects to this
            // instance, unlike the weak listeners registered below.
            road.VerticalAlignment.AlignmentChanged += OnVerticalGeometryChanged;
            road.Road.PropertyChanged += OnRoadPropertyChanged;
            road.Superelevation.UpdateHorizontalAllignment += OnHorizontalAlignmentChanged;
            // An empty property name registers for every property change, so any change on these
            // three parameter objects reaches ReceiveWeakEvent and clears the cache.
            PropertyChangedEventManager.AddListener(DesignParams, this, String.Empty);
            PropertyChangedEventManager.AddListener(VerticalParams, this, String.Empty);
            PropertyChangedEventManager.AddListener(CurveWideningsData, this, String.Empty);
            _isInitialized = true;
        }

        /// <summary>
        /// Of the road's own property changes, only SpiralWideningType is treated as a horizontal
        /// geometry change; all other names are ignored here.
        /// </summary>
        private void OnRoadPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SpiralWideningType")
            {
                OnHorizontalAlignmentChanged(sender, e);
            }
        }

        /// <summary>
        /// Read live from PlatformParams on each call, so a new interval only takes effect the next
        /// time the chainage cache is rebuilt.
        /// </summary>
        [Delegator("PlatformParams", "CurveApproximation")]
        public double CurveApproximationInterval => PlatformParams.CurveApproximation;

        [Delegator("PlatformParams", "VerticalCurveApproximation")]
        public double VerticalCurveApproximationInterval => PlatformParams.VerticalCurveApproximation;

        [Delegator("HorOutputParam", "ChainageTolerance")]
        public object ChainageTolerance => null;

        /// <summary>
        /// Every property change on this object, except MasterParameterMonitor, invalidates the
        /// cached geometry once construction has finished.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (_isInitialized && args.PropertyName != "MasterParameterMonitor") ClearCache();
        }

        private void OnHorizontalAlignmentChanged(object sender, EventArgs e)
        {
            // The update goes to the base class's QueuedAction rather than running inline in the
            // event handler.
            QueuedAction(HorizontalAlignmentChangeUpdate);
        }

        private void HorizontalAlignmentChangeUpdate()
        {
            // Collects the end chainage of the last offset item on each offset side. If they end
            // at more than one distinct chainage (for example 500 and 520), the cache is kept and
            // no event is raised.
            if (_road.Road.RoadOffsets.Select(o => o.Offsets.Last().To.Chainage).Distinct().CountGreaterThan(1))
                //only one transition point
                return;

            // While the horizontal alignment is still updating, nothing is cleared or raised here.
            if (_road.Road.HorizontalAlignment.IsUpdating)
                return;

            ClearCache();
            HorizontalGeometryChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnVerticalAlignmentChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsUpdating") OnVerticalGeometryChanged(sender, e);
        }

        private void OnVerticalGeometryChanged(object sender, EventArgs e)
        {
            // Same guard as the horizontal case: a vertical alignment that is mid-update leaves
            // the cache and listeners untouched.
            if (_road.Road.VerticalAlignment.IsUpdating)
                return;

            ClearCache();
            VerticalGeometryChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised synchronously, before the background task has actually emptied the cache.
        /// </summary>
        internal event EventHandler ClearCacheInvoked;

        /// <summary>
        /// Keyed by "stringline", "markedstringline" or the lane keys built by the lane overload of
        /// GetCached. Every access takes a lock on this dictionary, which also guards the chainage
        /// cache and the generation.
        /// </summary>
        private readonly IDictionary<string, RoadGeometry> _geometryCache = new Dictionary<string, RoadGeometry>();
        /// <summary>
        /// Incremented on each clear. GetCached and GetGeometryChainages compare it before and
        /// after a build to detect a clear that happened in between.
        /// </summary>
        private int _clearGeneration;

        private void ClearCache()
        {
            ClearCacheInvoked?.Invoke(this, EventArgs.Empty);
            // The clear runs on the thread pool, so a getter called right after ClearCache may
            // still return an entry from before the change until the task has run. GeometryChanged
            // is raised from that pool thread after the lock is released.
            Task.Run(
                () =>
                {
                    lock (_geometryCache)
                    {
                        _chainagesChache = null;
                        _geometryCache.Clear();
                        _clearGeneration++;
                    }

                    GeometryChanged?.Invoke(this, EventArgs.Empty);
                });
        }

        public event EventHandler HorizontalGeometryChanged;

        public event EventHandler VerticalGeometryChanged;

        public event EventHandler GeometryChanged;

        /// <summary>
        /// The creator runs outside the lock, so a long build does not block other threads'
        /// lookups, and creators may call other cached getters such as MarkedStringLine or
        /// StringLine.
        /// </summary>
        private RoadGeometry GetCached(string cacheID, Func<RoadGeometry> creator)
        {
            RoadGeometry geometry;
            int generation;
            lock (_geometryCache)
            {
                // Recording the generation here marks the start of a build. A clear that lands
                // after this point is detected at the second lock.
                generation = _clearGeneration;
                if (_geometryCache.TryGetValue(cacheID, out geometry)) return geometry;
            }
            geometry = creator();
            lock (_geometryCache)
            {
                // A build that overlapped a clear is still handed to its caller but is not stored,
                // so the next call rebuilds from the new state.
                if (generation != _clearGeneration) return geometry;
                // If another thread stored the same key first, its geometry is kept and returned,
                // so all callers share one instance per key.
                if (!_geometryCache.ContainsKey(cacheID)) _geometryCache.Add(cacheID, geometry);
                return _geometryCache[cacheID];
            }
        }

        /// <summary>
        /// A lane not found in the left offsets is treated as right. The key combines the side
        /// sign, lane name, the inner or outer tag and the lane's hash code, for example
        /// "-1_Lane1_outer0.5_&lt;hash&gt;". Different additional offsets are therefore cached
        /// separately.
        /// </summary>
        private RoadGeometry GetCached(RoadOffsetItem lane, string innerOuter, Func<RoadGeometry> creator)
        {
            var side = (RoadOffsetDirection)(_road.Road.RoadOffsets.Left.Contains(lane) ? 0 : 1);
            var eq = side == RoadOffsetDirection.Left ? -1 : 1;

            var cacheID = $"{eq}_{lane.Name}_{innerOuter}_{lane.GetHashCode()}";
            return GetCached(cacheID, creator);
        }

        public RoadGeometry StringLine()
        {
           // One zero offset per chainage places every point on the alignment itself, with no
           // widening.
           return GetCached(
               "stringline",
               () =>
               {
                   var chainages = GetGeometryChainages();
                   return GetStringLineGeometry(Enumerable.Repeat(0.0, chainages.Count));
               });
        }

        /// <summary>
        /// Uses the road-wide widening offset for each geometry chainage, so the line follows the
        /// alignment shifted by curve widening.
        /// </summary>
        public RoadGeometry MarkedStringLine()
        {
            return GetCached("markedstringline", () =>
            {
                var chainages = GetGeometryChainages();
                var wideningOffsets = _road.CurveWideningEngine.GetWideningOffsets(chainages.ToList());
                return GetStringLineGeometry(wideningOffsets);
            });
        }

        /// <summary>
        /// Fetches the chainages again and gets the cached set, unless a clear intervenes. Zip
        /// pairs chainages with offsets by position and stops at the shorter sequence. Chainages
        /// the alignment does not contain are skipped, and NaN or infinite elevations become 0. An
        /// exception ends the loop, and the points gathered so far are returned.
        /// </summary>
        private RoadGeometry GetStringLineGeometry(IEnumerable<double> offsets)
        {
            var chainages = GetGeometryChainages();
            var list = new List<GeometryItem>();
            try
            {
                foreach (var (ch, offset) in chainages.Zip(offsets)
                    .Where(t => _road.HorizontalAlignment.ContainsChainage(t.Item1)))
                {
                    var pt = _road.HorizontalAlignment.PointAt(ch, offset);
                    var elevation = _road.VerticalAlignment.GetElevation(ch);
                    if (double.IsNaN(elevation) || double.IsInfinity(elevation)) elevation = 0;
                    list.Add(new GeometryItem(ch, new Point3D(pt, elevation)));
                }
            }
            catch
            {

            }
            return new RoadGeometry(list);
        }

        public Point3D GetPointOnMarkedStringLine(double chainage, double additionalOffset = 0)
        {
            // A chainage outside 0 to TotalLength yields an empty list, so the default Point3D is
            // returned.
            return GetPointsOnMarkedStringLine(new[] { chainage }, additionalOffset).SingleOrDefault();
        }

        /// <summary>
        /// Not cached. Each chainage gets its road-wide widening offset plus additionalOffset
        /// before PointAt. Chainages outside 0 to TotalLength are filtered out, so the result can
        /// be shorter than the input.
        /// </summary>
        public IList<Point3D> GetPointsOnMarkedStringLine(IList<double> chainages, double additionalOffset = 0)
        {
            var wideningOffsets = _road.CurveWideningEngine.GetWideningOffsets(chainages);

            var list = new List<Point3D>();
            foreach (var (ch, offset) in chainages.Zip(wideningOffsets).Where(t =>
                t.Item1 <= _road.HorizontalAlignment.TotalLength && t.Item1 >= 0))
            {
                var offs = offset + additionalOffset;
                var pt = _road.HorizontalAlignment.PointAt(ch, offs);
                var elevation = _road.VerticalAlignment.GetElevation(ch);
                list.Add(new Point3D(pt, elevation));
            }

            return list;
        }

        public Point3D GetPointOnInsideOf(RoadOffsetItem lane, double chainage)
        {
            // The lane just inside this one marks the lane's inner edge. The innermost lane has
            // none, so its inner edge is the marked string line.
            var insideOffset = _road.Road.RoadOffsets.GetOffsets(lane).ItemBefore(lane);
            if (insideOffset == null) return GetPointOnMarkedStringLine(chainage);
            return GetPointOnLane(lane, insideOffset, chainage, (r, ch, l) => r.GetInnerElevation(ch, l));
        }

        public Point3D GetPointOnOutsideOf(RoadOffsetItem lane, double chainage)
        {
            // The outer edge uses the total width through the lane itself, with the lane's own
            // widening and outer elevation.
            return GetPointOnLane(lane, lane, chainage, (r, ch, l) => r.GetOuterElevation(ch, l));
        }

        private delegate double ElevationGetter(RoadStringEngine road, double chaiange, RoadOffsetItem lane);

        /// <summary>
        /// Not cached. Returns the default Point3D for chainages outside the alignment. Side
        /// detection matches the cache key: not in left means right.
        /// </summary>
        private Point3D GetPointOnLane(RoadOffsetItem lane, RoadOffsetItem wideningLane, double chainage,
            ElevationGetter elevationGetter)
        {
            if (!_road.HorizontalAlignment.ContainsChainage(chainage)) return default(Point3D);
            // Offset lengths are brought to the road length before widths are read at this
            // chainage.
            EnsureRoadOffsetsLength(_road.Road.RoadOffsets, _road.Length);
            var side = (RoadOffsetDirection)(_road.Road.RoadOffsets.Left.Contains(lane) ? 0 : 1);
            double wideningOffset =
                _road.CurveWideningEngine.GetWideningOffsets(new[] { chainage }, wideningLane, side).Single();

            // Uses the Min of the width at this chainage plus the lane's widening, then negates it
            // on the left. For example, a width Min of 3.5 and widening of 0.2 give 3.7 on the
            // right and -3.7 on the left.
            double offset = _road.Road.RoadOffsets.TotalWidth(wideningLane, chainage).Min + wideningOffset;
            if (side == RoadOffsetDirection.Left) offset *= -1;

            var pt = _road.HorizontalAlignment.PointAt(chainage, offset);
            double z = elevationGetter(_road, chainage, lane);
            return new Point3D(pt, z);
        }

        private void EnsureRoadOffsetsLength(RoadOffsets offsets, double expected)
        {
            // Only the left side's last length is compared. When it differs, both sides are
            // updated through UpdateTotalLengthWithoutRaising.
            if (offsets.Left.LastLength == expected) return;
            offsets.UpdateTotalLengthWithoutRaising(expected);
        }

        /// <summary>
        /// A taper line is the lane's inner edge shifted by the given width.
        /// </summary>
        public RoadGeometry TaperGeometry(RoadOffsetItem lane, double width) => InsideOf(lane, width);

        /// <summary>
        /// The additional offset is applied once, through WidthHelper; CreateLaneGeometry's own
        /// additionalOffset is left at 0.
        /// </summary>
        public RoadGeometry OutsideOf(RoadOffsetItem lane, double additionalOffset = 0)
        {
            return GetCached(lane, $"outer{additionalOffset}",
                () =>
                {
                    var widthHelper = new WidthHelper(additionalOffset);
                    return CreateLaneGeometry(lane, lane,
                        widthHelper.TotalWidth, _road.GetOuterElevation);
                });
        }

        public RoadGeometry InsideOf(RoadOffsetItem lane, double additionalOffset = 0)
        {
            return GetCached(lane, $"inner{additionalOffset}",
                () =>
                {
                    // With no inner neighbour, the cached marked string line is returned. That is
                    // a nested GetCached call under the "markedstringline" key.
                    var insideOffset = _road.Road.RoadOffsets.GetOffsets(lane).ItemBefore(lane);
                    if (insideOffset == null) return MarkedStringLine();
                    var widthHelper = new WidthHelper(additionalOffset);
                    return CreateLaneGeometry(lane, insideOffset,
                        widthHelper.TotalWidthInside, _road.GetInnerElevation);
                });
        }

        /// <summary>
        /// Widening offsets come from the widening lane, which is the inner neighbour for inner
        /// edges and the lane itself for outer edges. They are taken on the lane's side at every
        /// geometry chainage, so they line up index by index with the chainages GetLaneGeometry
        /// reads.
        /// </summary>
        private RoadGeometry CreateLaneGeometry(RoadOffsetItem lane, RoadOffsetItem wideninglane,
            Func<RoadOffsetsSide, RoadOffsetItem, double, Width> widthGetter,
            Func<double, RoadOffsetItem, double> elevationGetter,
            double additionalOffset = 0)
        {
            var chs = GetGeometryChainages().ToList();
            var side = (RoadOffsetDirection)(_road.Road.RoadOffsets.Left.Contains(lane) ? 0 : 1);
            var wideningOffsets = _road.CurveWideningEngine.GetWideningOffsets(chs, wideninglane, side);


            //this method wraps the widthGetter and adds the additional width
            Func<RoadOffsetsSide, RoadOffsetItem, double, Width> GetExpandedWidth = (s, i, c) =>
                {
                    // The wrapper adds additionalOffset on top of whatever widthGetter returns.
                    // With the default of 0, widths pass through unchanged.
                    return widthGetter(s, i, c).Add(new Width(additionalOffset));
                };

            return GetLaneGeometry(lane, wideningOffsets, GetExpandedWidth, elevationGetter);
        }

        /// <summary>
        /// Uncached variant of CreateLaneGeometry that takes width and height providers as
        /// interfaces instead of delegates.
        /// </summary>
        public RoadGeometry CreateLaneGeometry2(RoadOffsetItem lane, RoadOffsetItem wideninglane,
            IWidthGetter widthGetter, IHeightGetter elevationGetter, double additionalOffset = 0)
        {
            var chs = GetGeometryChainages().ToList();
            var side = (RoadOffsetDirection)(_road.Road.RoadOffsets.Left.Contains(lane) ? 0 : 1);
            var wideningOffsets = _road.CurveWideningEngine.GetWideningOffsets(chs, wideninglane, side);

            Func<RoadOffsetsSide, RoadOffsetItem, double, Width> GetExpandedWidth = (s, i, c) =>
                {
                    return widthGetter.GetWidth(s, i, c).Add(new Width(additionalOffset));
                };

            return GetLaneGeometry(lane, wideningOffsets, GetExpandedWidth,
                (ch, lanetemp) => elevationGetter.GetHeight(ch, lanetemp));
        }

        /// <summary>
        /// Only adapts the interface getters to the delegate signatures GetLaneGeometry expects.
        /// </summary>
        private RoadGeometry GetLaneGeometry2(RoadOffsetItem lane, IList<double> wideningOffsets,
            IWidthGetter widthGetter, IHeightGetter elevationGetter)
        {
            return GetLaneGeometry(lane, wideningOffsets,
                    (ros, roi, ch) => widthGetter.GetWidth(ros, roi, ch),
                    (ch, lanetemp) => elevationGetter.GetHeight(ch, lanetemp));
        }

        /// <summary>
        /// Assumes pts, chs and wideningOffsets line up index by index. That holds while the
        /// alignment contains every geometry chainage, since StringLine skips the ones it does not.
        /// </summary>
        private RoadGeometry GetLaneGeometry(RoadOffsetItem lane, IList<double> wideningOffsets,
            Func<RoadOffsetsSide, RoadOffsetItem, double, Width> widthGetter,
            Func<double, RoadOffsetItem, double> elevationGetter)
        {
            // Offset lengths must match the road before widthGetter reads widths near the end
            // chainage.
            EnsureRoadOffsetsLength(_road.Road.RoadOffsets, _road.Length);
            var side = (RoadOffsetDirection)(_road.Road.RoadOffsets.Left.Contains(lane) ? 0 : 1);
            var direction = side == RoadOffsetDirection.Left ? -1 : 1;
            var wideningSide = side == RoadOffsetDirection.Left ? _road.Road.RoadOffsets.Left : _road.Road.RoadOffsets.Right;
            var chs = GetGeometryChainages().ToList();
            // Without chainages there is nothing to offset, so an empty geometry is returned
            // before StringLine is touched.
            if (!chs.Any()) return new RoadGeometry(Enumerable.Empty<GeometryItem>());

            // Get a list of stringline points
            var pts = StringLine().Select(g => (PointD)g.Point).ToList();

            // Calculate the empirical offsets 
            var baseWideningOffset = _road.CurveWideningEngine.GetWideningOffsets(chs);

            // Get the excess offset that still needs to be added or removed
            Func<int, double> getRealOffset = (i) => (wideningOffsets[i] - baseWideningOffset[i]) * (side == RoadOffsetDirection.Left ? -1 : 1);

            //First, build up a list of parallel lines to the hAlignment line by line.
            var lineList = new List<LineD>();
            // distance gets one chainage per line added to lineList, plus one final entry, so it
            // stays aligned with the points ComputeIntersectionPoints returns. The offsets
            // recorded alongside add this lane's widening beyond the road-wide widening
            // (getRealOffset).
            var distance = new List<double>();
            var offset = new List<double>();
            PointD? prevPt = null;
            // i is advanced past merged chainages at the end of each pass, so each pass handles
            // one run of close chainages.
            for (int i = 0; i < pts.Count - 1; i++)
            {
                int j = 1;
                var width1 = widthGetter(wideningSide, lane, chs[i]);
                // Chainages within 0.1 of chs[i] are merged into one step. width1 keeps Before
                // from chs[i] and After from the last close chainage. For example, with chs 100,
                // 100.05, 100.08 and 110, j ends at 3 and the line runs from pts[i] to pts[i+3].
                while (i + j < chs.Count && chs[i + j] - chs[i] < .1)
                {
                    var w = widthGetter(wideningSide, lane, chs[i + j]);
                    width1 = new Width(width1.Before, w.After);
                    j++;
                }
                // If every remaining chainage lies within 0.1 of chs[i], no further segment can be
                // formed.
                if (i + j == chs.Count) { break; }
                var width2 = widthGetter(wideningSide, lane, chs[i + j]);

                var ln = new LineD(pts[i], pts[i + j]);

                var p1 = default(PointD);
                var p2 = default(PointD);
                // The perpendicular point calculations run with Epsilon set to .01.
                Epsilon.WithValue(.01, () =>
                {
                    // Each new segment starts where the previous one ended, which keeps the offset
                    // polyline connected. Only the very first start point is computed from
                    // width1.Before.
                    if (prevPt != null)
                        p1 = prevPt.Value;
                    else
                        p1 = ln.PerpendicularPoint(width1.Before * direction + wideningOffsets[i], 0);

                    // A width that jumps at this chainage adds a short sideways segment at the
                    // start of the line, from the Before offset to the After offset (for example
                    // from 3.0 to 3.5), before the segment along the line.
                    if (width1.Before != width1.After)
                    {
                        p2 = ln.PerpendicularPoint(width1.After * direction + wideningOffsets[i+j], 0);
                        lineList.Add(new LineD(p1, p2));
                        distance.Add(chs[i]);
                        offset.Add(width1.Before + getRealOffset(i));
                        prevPt = p2;
                        p1 = p2;
                    }
                    // The main segment ends at the next chainage's Before width, so gradual width
                    // changes show as a slanted segment.
                    p2 = ln.PerpendicularPoint(width2.Before * direction + wideningOffsets[i + j], 1);
                });
                lineList.Add(new LineD(p1, p2));
                distance.Add(chs[i]);
                offset.Add(width1.After + getRealOffset(i));
                prevPt = p2;
                // Together with the loop's increment, this moves i to the chainage that ended this
                // segment. In the example above, i goes from the chs index of 100 to that of 110.
                i += (j-1);
            }
            // The final chainage closes the distance list, so distance has one entry more than
            // lineList.
            distance.Add(chs.Last());
            var lastWidth = widthGetter(wideningSide, lane, chs.Last());
            offset.Add(lastWidth.Before + getRealOffset(chs.Count - 1));
            // On a closed alignment the end must match the start width; a mismatch adds a closing
            // step back to the first segment's start.
            var endWidth = _road.HorizontalAlignment.IsClosed ? widthGetter(wideningSide, lane, chs.First()).Before : lastWidth.After;
            if (_road.HorizontalAlignment.IsClosed && endWidth != lastWidth.Before)
            {
                // The closing segment joins the end of the last segment to the start of the first,
                // with the last chainage as its distance.
                lineList.Add(new LineD(lineList.Last().EndPoint, lineList.First().StartPoint));
                distance.Add(chs.Last());
                offset.Add(endWidth + getRealOffset(chs.Count - 1));
            }

            //Now, cut off the bits that would otherwise 'flip'
            var ptList = ComputeIntersectionPoints(lineList, distance);
            // Runs after the intersection pass, which may already have dropped points and
            // distances. Both calls keep the two lists the same length.
            ptList = RemoveSelfIntersectingLoops(ptList, distance);

            // Trims repeated points at the start, then at the end. Both calls expect at least two
            // points.
            SanitizeEnd(distance, ptList, l => 0, l => 1);
            SanitizeEnd(distance, ptList, l => l.Count - 1, l => l.Count - 2);

            //And finally, spit out a list of geometry points.
            var outList = new List<GeometryItem>();
            // ptList[i] and distance[i] pair up after all removals, so each point gets the
            // elevation of its own chainage. NaN or infinite elevations become 0.
            for (var i=0; i<ptList.Count; ++i)
            {
                var z = elevationGetter(distance[i], lane);
                if (double.IsNaN(z) || double.IsInfinity(z)) z = 0;
                outList.Add(new GeometryItem(distance[i], new Point3D(ptList[i], z)));
            }

            return new RoadGeometry(outList);
        }

        /// <summary>
        /// Maps both end candidates to chainages on the marked string line and, while they are
        /// exactly equal, removes the inner one and its distance. For example, chainages 0, 0 and 5
        /// become 0 and 5. GetDistance throws if a point cannot be mapped.
        /// </summary>
        private void SanitizeEnd(List<double> distance, IList<PointD> pts,
            Func<IList<PointD>, int> first, Func<IList<PointD>, int> second)
        {
            var current = MarkedStringLine();
            do
            {
                var idx1 = first(pts);
                var idx2 = second(pts);
                if (GetDistance(pts[idx1], current) == GetDistance(pts[idx2], current))
                {
                    pts.RemoveAt(idx2);
                    distance.RemoveAt(idx2);
                }
                else break;
            } while (pts.Count > 1);
        }

        /// <summary>
        /// Points are copied into a new list, but distances is edited in place, so the caller's
        /// list stays aligned with the returned points.
        /// </summary>
        private IList<PointD> RemoveSelfIntersectingLoops(IList<PointD> input, List<double> distances)
        {
            //This guy is responsible for removing lane geometry points that 'turn back'
            //on themselves when there isn't enough space for them.

            //There is a helper method that gives us a range of indices we can check together
            //with the current index.
            var len = new List<PointD>(input);
            for (int i = 0; i < len.Count - 1; i++)
            {
                // Only segments up to this index are checked against segment i. If it is i+1 or
                // less, segment i is not checked at all.
                var shiftCount = MaxSelfIntersectingLineIndex(i, distances);
                for (int j = shiftCount; j > i + 1; j--) //Iterate through the range (from the max 
                    //allowed index from the helper method down to 2 positions front (0 and 1 we ignore,
                    //because thsi we have already 'fixed')
                {
                    var lineLeft = new LineD(len[i], len[i + 1]);
                    var lineRight = new LineD(len[j], len[j + 1]);
                    PointD pt = default;
                    // If segment i crosses a later segment j, the vertices from i+1 through j are
                    // removed and replaced by the crossing point. Its chainage is the mean of the
                    // removed chainages. For example, with i=2 and j=5, vertices 3 to 5 are
                    // replaced by one point.
                    if (lineLeft.Intersect(lineRight, out pt, 0.01))
                    {
                        double avgdist = 0;

                        int p = j - i;
                        for (int o = 0; o < p; o++)
                        {
                            len.RemoveAt(i + 1);
                            avgdist += distances[i + 1];
                            distances.RemoveAt(i + 1);
                            j--;
                        }

                        len.Insert(i + 1, pt);
                        // After a cut, j is left at i+1, so the inner loop ends and at most one
                        // cut is made per segment i.
                        j++;

                        distances.Insert(i + 1, avgdist / p);
                    }
                }
            }

            return len;
        }

        /// <summary>
        /// index is the start of the last real segment: two from the end for an open alignment,
        /// three when the closing segment was added.
        /// </summary>
        private int MaxSelfIntersectingLineIndex(int startIndex, List<double> distances)
        {
            //Given a particular start index, this guy will work out how far it can iterate forwards without
            //creating self-intersecting loops.

            //At the end of this method 'index', counts from 0 at the index of the last valid vertex in 'distances'.

            //First, work out what 'length after' is. This is the distance which we can iterate over. The point we
            //will get to has to be chosen based on the element type.
            var index = distances.Count - (_road.HorizontalAlignment.IsClosed ? 3 : 2);
            double? lengthAfter = null;
            // The element at the start chainage decides the limit. A curve uses its outgoing
            // line's LengthAfter; a line uses that of its following curve, or none if it has no
            // curve. Any element that is neither fails the cast.
            var pluggedElement = _road.HorizontalAlignment.GeometryAt(distances[startIndex]);
            if (pluggedElement is HorzCurveEngine curve)
            {
                lengthAfter = curve.LineOut.LengthAfter;
            }
            else
            {
                var line = (HorzLineEngine)pluggedElement;
                lengthAfter = line.CurveOut?.LineOut.LengthAfter;
            }


            // The scan starts at 0, not at startIndex, and returns the index before the first
            // chainage at or beyond lengthAfter. For example, with distances 0, 10, 20, 30, 40 and
            // lengthAfter 25, the result is 2. A match at 0 gives -1.
            if (lengthAfter != null)
            {
                //Then, move along the index until the distances[index] comes back in.
                for (var val = 0; val < index; ++val)
                    if (distances[val] >= lengthAfter)
                        return val - 1;
            }

            return index;
        }

        /// <summary>
        /// Turns the chain of offset segments into vertices by intersecting each segment with the
        /// previous one. The result has one point more than lineList, matching distances, unless a
        /// point and its distance are dropped together.
        /// </summary>
        private IList<PointD> ComputeIntersectionPoints(IList<LineD> lineList, List<double> distances)
        {
            //This might be a bit confusing, but bear with me.
            if (lineList.Count == 0) return new List<PointD>();
            //First, anticipate the start of this list.
            var pts = new List<PointD>();
            // On a closed alignment the first vertex is where the last and first segments meet, so
            // the ring starts and ends at one joint. If they do not meet, the first segment's
            // start is used.
            if (_road.HorizontalAlignment.IsClosed)
            {
                var last = lineList.Last();
                var first = lineList.First();
                var joint = default(PointD);
                if (last.IntersectAny(first, out joint))
                {
                    pts.Add(joint);
                }
                else
                {
                    pts.Add(first.StartPoint);
                }
            }
            else
                pts.Add(lineList[0].StartPoint);

            var prev = lineList[0];
            var prevPos = 0.0;
            
            //Now, iterate through the list of lines, intersecting one with the one before.
            for (int i = 1; i < lineList.Count; i++)
            { 
                var cur = lineList[i];
                var pt = default(PointD);
                double ap = 0.0;
                double bp = 0.0;
                //If the two lines are closer than 'epsilon', then they are the same line
                //and should just be snapped together at the endpoints, otherwise we use
                //LineD.Intersection to get the point where the two lines intersect:
                if (!prev.IsLineParallelEx(cur, 0.000001) && prev.Intersection(IntersectionType.OnBoth, cur, out pt, out ap, out bp))
                {
                    var bp2 = prev.MapPointToLinePos(cur.EndPoint);

                    // ap is the crossing's position on prev, and prevPos is where the previous
                    // joint lay on that same line. If the crossing falls before it (for example
                    // 0.4 after 0.6), or cur's end maps back inside prev, the last vertex and its
                    // distance are dropped as a collapsed piece.
                    if (ap < prevPos || bp2 < 1.0)
                    {
                        pts.RemoveAt(pts.Count - 1);
                        // pts has just shrunk by one, so pts.Count is the index of the removed
                        // point and the matching distance.
                        distances.RemoveAt(pts.Count);
                    }
                    // The crossing's position on cur is kept, because cur becomes prev in the next
                    // pass.
                    prevPos = bp;
                    pts.Add(pt);
                }
                else
                {
                    prevPos = 0.0;
                    pts.Add(prev.EndPoint);
                }
                prev = cur;
            }

            //And end this list. 
            if (_road.HorizontalAlignment.IsClosed)
            {
                var last = lineList.Last();
                var first = lineList.First();
                var joint = default(PointD);
                if (last.IntersectAny(first, out joint))
                {
                    pts.Add(joint);
                }
                else
                {
                    pts.Add(first.StartPoint);
                }
            }
            else
                pts.Add(lineList.Last().EndPoint);
            return pts;
        }

        public SortedSet<double> GetGeometryChainages()
        {
            SortedSet<double> cached;
            int generation;
            // The cache and generation are read together under the lock. The set is built outside
            // the lock and stored only if no clear happened in between.
            lock (_geometryCache)
            {
                cached = _chainagesChache;
                generation = _clearGeneration;
            }
            if (cached == null)
            {
                try
                {
                    var tol = _road.HorOutputParam.ChainageTolerance;
                    // Inserts that fall within the tolerance of a value already in the set count
                    // as duplicates and are dropped, so the sources added first keep their values.
                    // For example, with 0.01, 10.005 is dropped if 10.000 is already present.
                    var comparer = new MinDistComparer(tol);
                    var chainages =
                        new SortedSet<double>(
                            _road.HorizontalAlignment.GetGeometryChainages(CurveApproximationInterval), comparer);
                    chainages.AddRange(_road.CurveWideningEngine.GetWideningChainages());
                    chainages.AddRange(_road.Road.RoadOffsets.GetGeometryChainages());
                    chainages.AddRange(_road.Superelevation.GetGeometryChainages());
                    chainages.AddRange(
                        _road.VerticalAlignment.GetGeometryChainages(VerticalCurveApproximationInterval));

                    //Remove values larger than the length and round down to thousandths of meters
                    chainages = new SortedSet<double>(
                        chainages.Where(c => c >= 0 && c <= _road.Length).Select(c => Math.Floor(c * 1000) / 1000));

                    //Close the loop for endless roundabouts, otherwise two lanes might start at the same
                    //position
                    if (chainages.Any()) chainages.Remove(chainages.Last());
                    // The flooring may have changed the last value, so it is swapped for the exact
                    // length. For example, with Length 100.0004, the floored 100 is replaced by
                    // 100.0004.
                    chainages.Add(_road.Length);

                    // A single chainage cannot form a segment, so it is treated like no chainages.
                    // A failure while gathering also yields an empty set, which is cached like any
                    // other result.
                    if (chainages.Count == 1) cached = new SortedSet<double>();
                    else cached = chainages;
                }
                catch
                {
                    cached = new SortedSet<double>();
                }
                lock (_geometryCache)
                {
                    if (generation == _clearGeneration) _chainagesChache = cached;
                }
            }

            // Callers receive the cached set instance itself.
            return cached;
        }

        /// <summary>
        /// Treats values closer than the given distance as equal. Values farther apart compare
        /// normally.
        /// </summary>
        internal class MinDistComparer : IComparer<double>
        {
            private readonly double _distance;

            public MinDistComparer(double distance)
            {
                _distance = distance;
            }

            public int Compare(double x, double y)
            {
                if (Math.Abs(x - y) < _distance) return 0;
                return x.CompareTo(y);
            }
        }

        /// <summary>
        /// Returns a chainage on the marked string line, not a geometric distance.
        /// </summary>
        public double GetDistance(PointD point)
        {
            return GetDistance(point, MarkedStringLine());
        }

        public double GetDistance(PointD point, RoadGeometry geometry)
        {
            var pts = geometry;
            // The point is first mapped onto the 2D polyline. Then the segment holding the mapped
            // point, within 0.01, gives the chainage by linear interpolation. For example, 40%
            // along a segment from 100 to 110 gives 104. If no segment holds it,
            // InvalidProgramException is thrown.
            var pt = pts.Get2DPoints(1.0).MapPointToLineSegment(point);

            foreach (var (pt1, pt2) in pts.Zip(pts.Skip(1)))
            {
                var ln = new LineD((PointD)pt1.Point, (PointD)pt2.Point);
                if (ln.IsPointOnLine(pt, 0.01))
                {
                    var pos = ln.StartPoint.Distance(pt) / ln.Length;
                    return (pt1.Chainage + pos * (pt2.Chainage - pt1.Chainage));
                }
            }

            throw new InvalidProgramException("Failed to map point to line");
        }

        /// <summary>
        /// Its methods match the width getter signature CreateLaneGeometry takes, adding
        /// Width(additionalWidth) to the side's inside or total width.
        /// </summary>
        public class WidthHelper
        {
            private readonly double _additionalWidth;

            public WidthHelper(double additionalWidth)
            {
                _additionalWidth = additionalWidth;
            }

            public Width TotalWidthInside(RoadOffsetsSide offsets, RoadOffsetItem item, double chainage)
            {
                return offsets.TotalWidthInside(item, chainage).Add(new Width(_additionalWidth));
            }

            public Width TotalWidth(RoadOffsetsSide offsets, RoadOffsetItem item, double chainage)
            {
                return offsets.TotalWidth(item, chainage).Add(new Width(_additionalWidth));
            }
        }

        /// <summary>
        /// Each weak PropertyChanged event from the design, vertical or curve widening parameters
        /// clears the cache. Returning true tells the manager the event was handled.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            ClearCache();
            return true;
        }
    }
}
