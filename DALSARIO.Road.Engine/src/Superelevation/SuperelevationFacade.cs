/*
 * Produces superelevation data for a road string by running SuperEGenerator and caching its
 * outputs, and answers cross-slope queries by offset item, side and chainage. Trimmed and
 * untrimmed outputs are each generated on first request and held in _cached and _untrimmed. Road,
 * offset, curve and parameter change events null _cached and raise UpdateHorizontalAllignment and
 * UpdateSuperEReport so listeners query again. GetData and GetIndexer are the access path that
 * GetCrossSlope and GetSESections build on. GetSESections finds sign changes and break points in
 * each side's carriageway data, groups them by horizontal curve and classifies each point into a
 * SuperEType.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.RenviTra;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Entities.RoadWidth;
using DALSARIO.Road.Data.Entities.Superelevation;
using DALSARIO.Road.Data.Parameters.Design;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.EntityEngines.Horizontal;
using DALSARIO.Utilities.Extension;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Median = DALSARIO.Road.Data.Entities.RoadWidth.Median;
using Shoulder = DALSARIO.Road.Data.Entities.RoadWidth.Shoulder;
using DrainReserve = DALSARIO.Road.Data.Entities.RoadWidth.DrainReserve;

namespace DALSARIO.Road.Engine.Superelevation
{
    /// <summary>
    /// Implements IWeakEventListener so the parameter objects registered through
    /// PropertyChangedEventManager deliver their changes to ReceiveWeakEvent.
    /// </summary>
    public class SuperelevationFacade : ObservableObject, IWeakEventListener
    {
        /// <summary>
        /// Created for the road in the constructor; its Notify routes curve-level superelevation
        /// edits into OnSuperelevationChanged.
        /// </summary>
        private readonly SuperelevationMonitor _monitor;

        private RoadStringEngine Road { get; }

        private SuperelevationParams SuperEParams { get; set; }

        private RoadWidthParams WidthParams { get; }

        private DesignParams DesignParams { get; }

        private HorizontalAlignmentParams HorzParams { get; }

        /// <summary>
        /// Trimmed generator output; null means it must be rebuilt, which Generate does on the next
        /// access.
        /// </summary>
        private SuperEOutputs _cached = null;

        #region Part | Constructor & Event

        /// <summary>
        /// Untrimmed generator output, filled by GenerateUntrimmed on first use and reused while
        /// non-null.
        /// </summary>
        internal SuperEOutputs _untrimmed = null;

        /// <summary>
        /// Assigns all parameter sets before any subscription is made, so handlers that fire later
        /// always find them set.
        /// </summary>
        public SuperelevationFacade(
            RoadStringEngine road,
            DesignParams designParams)
        {
            Road = road;
            RaisePropertyChanged(nameof(Road));
            DesignParams = designParams;
            RaisePropertyChanged(nameof(DesignParams));
            SuperEParams = designParams.Superelevation;
            RaisePropertyChanged(nameof(SuperEParams));
            WidthParams = designParams.RoadWidth;
            RaisePropertyChanged(nameof(WidthParams));
            HorzParams = designParams.Horizontal;
            RaisePropertyChanged(nameof(HorzParams));

            // With string.Empty, PropertyChangedEventManager delivers changes of every property
            // name, and the weak registration leaves HorzParams and SuperEParams holding no strong
            // reference to this facade.
            PropertyChangedEventManager.AddListener(HorzParams, this, string.Empty);
            PropertyChangedEventManager.AddListener(SuperEParams, this, string.Empty);
            road.RoadStringUpdated += OnRoadStringUpdated;
            _monitor = new SuperelevationMonitor(road.Road);
            _monitor.Notify += OnSuperelevationChanged;
            road.Road.RoadOffsets.OffsetsChanged += OnOffsetsChanged;
            road.Road.SuperelevationProperties.PropertyChanged += OnSuperelevationChanged;
        }

        /// <summary>
        /// Drops only the trimmed cache and raises UpdateSuperEReport, without the
        /// UpdateHorizontalAllignment event that ClearCache also raises.
        /// </summary>
        private void OnRoadStringUpdated(object sender, EventArgs e)
        {
            _cached = null;
            UpdateSuperEReport?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// While the horizontal alignment reports IsUpdating, notifications arriving during that
        /// update neither clear the cache nor raise the update events.
        /// </summary>
        private void OnSuperelevationChanged(object sender, EventArgs e)
        {
            if (!Road.Road.HorizontalAlignment.IsUpdating)
                ClearCache();
        }

        private void OnOffsetsChanged(object sender, EventArgs e)
        {
            ClearCache();
        }

        /// <summary>
        /// Handles change notifications raised for this object itself; only the names VergeSlope
        /// and IsVergeSlopeIndependentShoulder clear the cache, and every other name goes to the
        /// base handler alone.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(VergeSlope)
                || args.PropertyName == nameof(IsVergeSlopeIndependentShoulder))
                ClearCache();
        }

        /// <summary>
        /// Any property change on HorzParams or SuperEParams clears the cache whatever its name;
        /// returning true tells the weak event manager the event was handled.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            ClearCache();
            return true;
        }

        /// <summary>
        /// After this, the next GetData with trim true regenerates from the current road and
        /// parameters.
        /// </summary>
        private void ClearCache()
        {
            _cached = null;
            UpdateHorizontalAllignment?.Invoke(this, EventArgs.Empty);
            UpdateSuperEReport?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler UpdateHorizontalAllignment;

        public event EventHandler UpdateSuperEReport;

        #endregion

        #region Part | Generator

        /// <summary>
        /// Builds trimmed outputs (second Generate argument true) with a new generator from the
        /// current parameters, then returns the same outputs until _cached is nulled.
        /// </summary>
        private SuperEOutputs Generate()
        {
            if (_cached == null)
            {
                var generator = new SuperEGenerator(HorzParams, SuperEParams);
                _cached = generator.Generate(Road, true);
            }
            return _cached;
        }

        /// <summary>
        /// Same as Generate but with false, kept in a separate field so trimmed and untrimmed
        /// results never overwrite each other.
        /// </summary>
        private SuperEOutputs GenerateUntrimmed()
        {
            if (_untrimmed == null)
            {
                var generator = new SuperEGenerator(HorzParams, SuperEParams);
                _untrimmed = generator.Generate(Road, false);
            }
            return _untrimmed;
        }

        /// <summary>
        /// Unions the chainages of every SuperEEntries list on both sides into a SortedSet, so
        /// equal chainages appear once and the result is ascending; if generation or any lookup
        /// throws, an empty set is returned instead.
        /// </summary>
        public SortedSet<double> GetGeometryChainages()
        {
            try
            {
                var chainages = new SortedSet<double>();
                var outputs = Generate();
                foreach (var side in new RoadOffsetDirection[] { RoadOffsetDirection.Left, RoadOffsetDirection.Right })
                {
                    foreach (var key in (SuperEEntries[])Enum.GetValues(typeof(SuperEEntries)))
                    {
                        var list = outputs.GetOutput(side);
                        chainages.AddRange(list[key].Select(d => d.Chainage));
                    }
                }
                return chainages;
            }
            catch
            {
                return new SortedSet<double>();
            }
        }

        /// <summary>
        /// trim true reads the trimmed cache and false the untrimmed one; each builds itself on
        /// first use.
        /// </summary>
        public IList<SuperElevationItem> GetData(RoadOffsetDirection side, SuperEEntries type
            , bool trim = true)
        {
            if (trim)
                return Generate().GetOutput(side)[type];
            else
                return GenerateUntrimmed().GetOutput(side)[type];
        }

        /// <summary>
        /// Wraps the selected list in a new SuperElevLaneIndexer on every call; GetSESections
        /// fetches each indexer once and reuses it for every chainage.
        /// </summary>
        public SuperElevLaneIndexer GetIndexer(RoadOffsetDirection side, SuperEEntries type
            , bool trim = true)
        {
            return new SuperElevLaneIndexer(GetData(side, type, trim));
        }

        #endregion

        #region Part | Design Params

        /// <summary>
        /// Converts the stored percentage to a ratio: a DefaultVergeSlope of 4 gives 0.04, which
        /// GetCrossSlope uses against shoulder slopes.
        /// </summary>
        [Delegator(nameof(WidthParams), nameof(RoadWidthParams.DefaultVergeSlope))]
        public double VergeSlope => WidthParams.DefaultVergeSlope / Percentage;

        [Delegator(nameof(DesignParams), nameof(DesignParams.DesignStandards))]
        public DesignParams.StandardType DesignStandards => DesignParams.DesignStandards;

        [Delegator(nameof(WidthParams), nameof(RoadWidthParams.IsVergeSlopeIndependentShoulder))]
        public bool IsVergeSlopeIndependentShoulder => WidthParams.IsVergeSlopeIndependentShoulder;

        #endregion

        #region Part | Method

        /// <summary>
        /// Picks the cross slope by item kind in this order: kerbs and drain reserves are level;
        /// medians are level when MedianGradient is Flat and otherwise follow the carriageway;
        /// carriageways and shoulders read their own entries; any other item is handled as a verge.
        /// </summary>
        public double GetCrossSlope(RoadOffsetItem item
            , double chainage, RoadOffsetDirection side)
        {
            if (item is Kerb || item is DrainReserve)
            {
                return 0d;
            }
            else if (item is Median)
            {
                if (DesignParams.Superelevation.MedianGradient == MedianGradientOption.Flat)
                    return 0d;
                else return GetIndexer(side, SuperEEntries.CarriageWay)[chainage];
            }
            else if (item is Carriageway)
            {
                return GetIndexer(side, SuperEEntries.CarriageWay)[chainage];
            }
            else if (item is Shoulder)
            {
                return GetIndexer(side, SuperEEntries.Shoulder)[chainage];
            }
            else
            {
                // Verge case: an independent verge is just -VergeSlope; otherwise it falls from
                // the shoulder, e.g. a shoulder of 0.03 with DefaultVergeSlope 4 gives 0.03 - 0.04
                // = -0.01.
                if (IsVergeSlopeIndependentShoulder)
                    return -VergeSlope;
                else
                {
                    var slope = GetIndexer(side, SuperEEntries.Shoulder)[chainage];
                    slope -= VergeSlope;
                    return slope;
                }
            }
        }

        /// <summary>
        /// Divisor that turns percentage settings into ratios.
        /// </summary>
        private const double Percentage = 100.0;

        #endregion

        #region Redevelopment

        /// <summary>
        /// 获取超高渐变段范围
        /// </summary>
        private List<(double chainage, HorzCurveEngine curve)> GetSectionChainages(IList<SuperElevationItem> data)
        {
            // Walks consecutive pairs; where the SuperE values have strictly opposite signs it
            // adds the linearly interpolated zero crossing, tagged with the right item's curve.
            // Example: l = (100, -0.02) and r = (120, 0.02) give t = 0.02 / 0.04 = 0.5 and
            // chainage 110. An exact zero makes the product 0, so no crossing is added there.
            var result = new List<(double chainage, HorzCurveEngine curve)>();

            for (int i = 1; i < data.Count; i++)
            {
                var l = data[i - 1];
                var r = data[i];
                if (l.SuperE * r.SuperE < 0)
                {
                    double chainage = -l.SuperE / (r.SuperE - l.SuperE);
                    chainage = l.Chainage + chainage * (r.Chainage - l.Chainage);
                    result.Add((chainage, r.Curve));
                }

                // Adds each interior point; the first and last items of data are never added
                // themselves, and fewer than two items give an empty list.
                if (i < data.Count - 1)
                    result.Add((r.Chainage, r.Curve));
            }
            return result;
        }

        /// <summary>
        /// 获取渐变段头尾截面
        /// </summary>
        public Dictionary<HorzCurveEngine, List<SuperESection>> GetSESections()
        {
            // Both indexers are built once and passed to the section builder for every curve.
            var leftIndexer = GetIndexer(RoadOffsetDirection.Left, SuperEEntries.CarriageWay);
            var rightIndexer = GetIndexer(RoadOffsetDirection.Right, SuperEEntries.CarriageWay);

            var leftSide = GetSectionChainages(GetData(RoadOffsetDirection.Left, SuperEEntries.CarriageWay))
                .Where(d => !double.IsNaN(d.chainage)).ToList();
            var rightSide = GetSectionChainages(GetData(RoadOffsetDirection.Right, SuperEEntries.CarriageWay))
                .Where(d => !double.IsNaN(d.chainage)).ToList();

            var dict = new Dictionary<HorzCurveEngine, List<SuperESection>>();
            // Groups both sides' points by curve, with curveless points dropped; each curve then
            // gets its own ordered list of classified sections.
            var groupings = SuperEGroupByMark(rightSide, leftSide);
            foreach (var pair in groupings)
            {
                var collections = SuperESections(leftIndexer, rightIndexer, pair.Value.Left, pair.Value.Right, pair.Key);
                dict.Add(pair.Key, collections);
            }
            return dict;
        }

        /// <summary>
        /// Normal crossfall on the requested side, taken from the curve's incoming line; matching
        /// it on both sides classifies a section as Normal.
        /// </summary>
        private static double DefaultCrossFall(RoadOffsetDirection direction, HorzCurveEngine curve)
        {
            return direction == RoadOffsetDirection.Left ? curve.LineIn.Crossfall.Left : curve.LineIn.Crossfall.Right;
        }

        /// <summary>
        /// Design superelevation of the curve, used as the full-superelevation reference when
        /// classifying.
        /// </summary>
        private static double FullSuperE(HorzCurveEngine curve) => curve.Superelevation.SuperEValue;

        /// <summary>
        /// 计算断面类型时，注意根据断面超高率正负判定。
        /// 依据内外侧计算出两边平分的两个点（可能为同一点）。
        /// 若为缓和区，依据缓和区线形分出关键点，在其余点上做插补。
        /// </summary>
        private List<SuperESection> SuperESections(SuperElevLaneIndexer leftIndexer, SuperElevLaneIndexer rightIndexer
            , List<(double chainage, HorzCurveEngine curve)> leftSide
            , List<(double chainage, HorzCurveEngine curve)> rightSide
            , HorzCurveEngine curve)
        {
            // An empty list is returned when neither side has points.
            var result = new List<SuperESection>();

            if (leftSide.Count == 0 && rightSide.Count == 0)
                return result;

            #region 循环外全局变量声明

            var types = new List<SuperEType>();
            var default2Right = DefaultCrossFall(RoadOffsetDirection.Right, curve);
            var default2Left = DefaultCrossFall(RoadOffsetDirection.Left, curve);
            // When only one side has change points the curve is handled as single-lane: the
            // missing side gets NaN in each section, and isHigh, fixed once per curve, picks the
            // branch of ComputeSuperEType_OneSide.
            var isLaneSingle = leftSide.Count == 0 || rightSide.Count == 0;
            var isLeftEmpty = leftSide.Count == 0;
            bool isHigh = false;
            if (isLaneSingle)
                isHigh = isLeftEmpty ? CheckHighLow(curve, highOnLeft: false) : CheckHighLow(curve, highOnLeft: true);
            #endregion

            // Merges the two lists by taking the smaller head chainage each pass, the left head on
            // a tie. Both sides are sampled at that chainage, the section is classified against
            // the types already emitted for this curve, and the new type joins that history.
            while (rightSide.Any() || leftSide.Any())
            {
                (double chainage, HorzCurveEngine curve) item;
                if (rightSide.Any() && leftSide.Any())
                    item = rightSide.First().chainage < leftSide.First().chainage ? rightSide.First() : leftSide.First();
                else if (rightSide.Any())
                    item = rightSide.First();
                else
                    item = leftSide.First();
                var right = rightIndexer[item.chainage];
                var left = leftIndexer[item.chainage];
                if (!isLaneSingle)
                {
                    var type = ComputeSuperEType(left, right, default2Left, default2Right, FullSuperE(curve), types);
                    var section = new SuperESection(item.chainage, type, left, right);
                    result.Add(section);
                    types.Add(type);
                }
                else
                {
                    if (isLeftEmpty)
                    {
                        var type = ComputeSuperEType_OneSide(right, default2Right, FullSuperE(curve), types, isHigh);
                        var section = new SuperESection(item.chainage, type, double.NaN, right);
                        result.Add(section);
                        types.Add(type);
                    }
                    else
                    {
                        var type = ComputeSuperEType_OneSide(left, default2Left, FullSuperE(curve), types, isHigh);
                        var section = new SuperESection(item.chainage, type, left, double.NaN);
                        result.Add(section);
                        types.Add(type);
                    }
                }
                // Removes each head within 1e-6 of the processed chainage, so a point present on
                // both sides yields one section; the head just taken always matches, so every pass
                // shrinks a list and the loop ends.
                double minTolerance = 1E-6;
                if (rightSide.Any() && Epsilon.IsEqual(item.chainage, rightSide.First().chainage, minTolerance))
                    rightSide.RemoveAt(0);
                if (leftSide.Any() && Epsilon.IsEqual(item.chainage, leftSide.First().chainage, minTolerance))
                    leftSide.RemoveAt(0);
            }
            return result;
        }

        /// <summary>
        /// XOR of turn direction and side: with the left list empty this equals IsLeftTurning, with
        /// the right list empty its negation.
        /// </summary>
        private bool CheckHighLow(HorzCurveEngine curve, bool highOnLeft)
        {
            return curve.IsLeftTurning ^ highOnLeft;
        }

        /// <summary>
        /// Checks run in order and the first match wins, with tolerance 1e-4: both sides at default
        /// crossfall give Normal; either side at zero gives Superelevated; both sides matching
        /// fullSuperE under IsEqualAbsolute with opposite signs give DipReL; sides summing to zero
        /// after an earlier section, unless the previous type was SuperELossReL, give
        /// SuperELossReL. Otherwise history decides: an earlier SuperELoss or DipReL, or Normal
        /// without Superelevated, gives Dip; else SuperELoss.
        /// </summary>
        private static SuperEType ComputeSuperEType(double left, double right, double inLeft, double inRight, double fullSuperE, List<SuperEType> lastTypes)
        {
            double d = 0.0001;
            if (Epsilon.IsEqual(left, inLeft, d) && Epsilon.IsEqual(right, inRight, d))
                return SuperEType.Normal;
            else if (Epsilon.IsValueZero(right, d) || Epsilon.IsValueZero(left, d))
                return SuperEType.Superelevated;
            else if (Epsilon.IsEqualAbsolute(left, fullSuperE, d) && Epsilon.IsEqualAbsolute(right, fullSuperE, d)
                     && left * right < 0)
                return SuperEType.DipReL;
            else if (lastTypes.Count != 0 && Epsilon.IsValueZero(left + right, d) && (lastTypes == null || lastTypes.Last() != SuperEType.SuperELossReL))
                return SuperEType.SuperELossReL;
            else if (lastTypes.Contains(SuperEType.SuperELoss) || lastTypes.Contains(SuperEType.DipReL))
                return SuperEType.Dip;
            else if (!lastTypes.Contains(SuperEType.Superelevated) && lastTypes.Contains(SuperEType.Normal))
                return SuperEType.Dip;
            else
                return SuperEType.SuperELoss;
        }

        /// <summary>
        /// Single-side classification with tolerance 1e-4: on the high side, default crossfall
        /// gives Normal, zero gives Superelevated and a fullSuperE match gives DipReL; on the low
        /// side, default crossfall gives SuperELossReL and a fullSuperE match gives DipReL.
        /// Anything unmatched falls through to SuperELoss.
        /// </summary>
        private static SuperEType ComputeSuperEType_OneSide(double side, double inSide, double fullSuperE, List<SuperEType> lastTypes, bool isHigh)
        {
            double d = 0.0001;
            if (isHigh)
            {
                if (Epsilon.IsEqual(side, inSide, d))
                    return SuperEType.Normal;
                else if (Epsilon.IsValueZero(side, d))
                    return SuperEType.Superelevated;
                else if (Epsilon.IsEqualAbsolute(side, fullSuperE, d))
                    return SuperEType.DipReL;
            }
            else
            {
                if (Epsilon.IsEqual(side, inSide, d))
                    return SuperEType.SuperELossReL;
                else if (Epsilon.IsEqualAbsolute(side, fullSuperE, d))
                    return SuperEType.DipReL;
            }

            return SuperEType.SuperELoss;
        }

        /// <summary>
        /// 按平曲线分组超高变化处的里程
        /// </summary>
        private static Dictionary<HorzCurveEngine, SectionChainages> SuperEGroupByMark(List<(double chainage, HorzCurveEngine curve)> rightSide
            , List<(double chainage, HorzCurveEngine curve)> leftSide)
        {
            // Right-side points are grouped first, then left; within each side the input order is
            // kept, which SuperESections then merges head by head.
            var result = new Dictionary<HorzCurveEngine, SectionChainages>();
            foreach (var item in rightSide)
            {
                // A point with no curve belongs to no group and is dropped.
                if (item.curve == null)
                    continue;
                if (!result.ContainsKey(item.curve))
                {
                    result[item.curve] = new SectionChainages();
                }
                result[item.curve].Right.Add(item);
            }

            foreach (var item in leftSide)
            {
                if (item.curve == null)
                    continue;
                if (!result.ContainsKey(item.curve))
                {
                    result[item.curve] = new SectionChainages();
                }
                result[item.curve].Left.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Holds one curve's left and right change points; both lists start empty, and a side left
        /// empty makes SuperESections treat the curve as single-lane.
        /// </summary>
        private class SectionChainages
        {
            public List<(double chainage, HorzCurveEngine curve)> Left { get; }

            public List<(double chainage, HorzCurveEngine curve)> Right { get; }

            public SectionChainages()
            {
                Left = new List<(double chainage, HorzCurveEngine curve)>();
                Right = new List<(double chainage, HorzCurveEngine curve)>();
            }
        }

        #endregion
    }

    /// <summary>
    /// One sample of a superelevation profile: a chainage, its slope value, a classification and
    /// the curve it belongs to; Curve is set only through the full constructor.
    /// </summary>
    public class SuperElevationItem
    {
        public HorzCurveEngine Curve { get; private set; }

        /// <summary>
        /// 类别
        /// </summary>
        public SuperEType Type { get; set; }

        public double Chainage { get; set; }

        public double SuperE { get; set; }

        /// <summary>
        /// Scales SuperE by 1000 against the chainage, e.g. a SuperE of 0.025 becomes y = 25 at x =
        /// Chainage.
        /// </summary>
        public PointD ToPointD()
        {
            return new PointD(Chainage, SuperE * 1000);
        }

        /// <summary>
        /// Gives e.g. [None]-1,250.000:{0.02}; N3 rounds the chainage to three decimals with
        /// culture group separators, and the doubled braces print literal braces.
        /// </summary>
        public override string ToString()
        {
            return $"[{Type}]-{Chainage:N3}:{{{SuperE}}}";
        }

        /// <summary>
        /// Leaves Curve null, so change points GetSectionChainages tags from such items are dropped
        /// when grouped by curve.
        /// </summary>
        public SuperElevationItem() { }

        public SuperElevationItem(double chainage, double supere, SuperEType type = SuperEType.None, HorzCurveEngine curve = null)
        {
            Type = type;
            Chainage = chainage;
            SuperE = supere;
            Curve = curve;
        }
    }
}
