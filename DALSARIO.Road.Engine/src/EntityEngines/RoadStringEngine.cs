/*
 * Builds and coordinates the engines for one road string. The constructor creates the horizontal
 * alignment first, then the vertical alignment that depends on it, then superelevation, curve
 * widening, geometries, ground levels and the user cross-section mapping, in that order. It keeps
 * the road offsets' total length equal to the horizontal length and caches end-area results,
 * throwing them away when the road or its cross sections change. Lane elevations and inner widths
 * at a chainage are worked out from the offset items, cross slopes and curve widening. The file
 * also holds a point generator for a TOE drain profile, a viewport rectangle built along the
 * alignment, and terrain sampling along the centreline.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.EW3D.Engine;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Mvvm.Delegating;
using DALSARIO.RenviTra.Engine;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Road.Data;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.CrossSections;
using DALSARIO.Road.Data.Entities.RoadWidth;
using DALSARIO.Road.Data.Entities.RoadWidth.Parameters;
using DALSARIO.Road.Data.Entities.Vertical;
using DALSARIO.Road.Data.Parameters;
using DALSARIO.Road.Data.Parameters.Design;
using DALSARIO.Road.Data.Parameters.Output;
using DALSARIO.Road.Engine.ChainageFormatters;
using DALSARIO.Road.Engine.CrossSections;
using DALSARIO.Road.Engine.CurveWidening;
using DALSARIO.Road.Engine.EndArea;
using DALSARIO.Road.Engine.EntityEngines.Horizontal;
using DALSARIO.Road.Engine.EntityEngines.Junctions;
using DALSARIO.Road.Engine.EntityEngines.Vertical;
using DALSARIO.Road.Engine.Geometry;
using DALSARIO.Road.Engine.Superelevation;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Extension;
using Median = DALSARIO.Road.Data.Entities.RoadWidth.Median;
using RoadString = DALSARIO.Road.Data.Entities.RoadString;

namespace DALSARIO.Road.Engine.EntityEngines
{
    /// <summary>
    /// Holds the engines for one road string and answers geometry questions about it. Its end areas
    /// are rebuilt lazily after any change that could affect them.
    /// </summary>
    [DebuggerDisplay("{Mark,nq} - Length={Length}")]
    public class RoadStringEngine : QueueUpdateObservableObject, IUpdating
    {
        /// <summary>
        /// Gives each data cross section in road.CrossSections an engine CrossSection built against
        /// Geometries with the flag false. UserCrossSections exposes this collection wrapped.
        /// </summary>
        private readonly IReadOnlyObservableCollectionMapping<CrossSections.CrossSection> _xSectMapping;
        private readonly ProjectEngine _enginesContainer;

        private readonly CrossSectionParams _crossSectionParams;
        /// <summary>
        /// Lazily built cache, where null means stale. It is cleared on a background task by
        /// UpdateEndAreas and rebuilt on the next read of EndAreaDefinition, and both paths hold
        /// _endAreasLock.
        /// </summary>
        private RoadEndAreas _endAreas;
        private readonly object _endAreasLock = new object();
        private readonly HorzGeometryMonitor _horzMonitor;
        private readonly DesignProvider _designSpeedProvider;
        /// <summary>
        /// While true, OnMyPropertyChanged returns early, so the change notifications raised by the
        /// constructor queue no road updates.
        /// </summary>
        private bool _isInitializing = false;

        #region PublicProperties

        public RoadString Road { get; private set; }
        public HorizontalAlignmentEngine HorizontalAlignment { get; private set; }
        public VerticalAlignmentEngine VerticalAlignment { get; private set; }
        public SuperelevationFacade Superelevation { get; private set; }
        public WideningEngine CurveWideningEngine { get; private set; }
        public RoadGeometries Geometries { get; private set; }
        public RoadGroundLevels GroundLevels { get; private set; }
        public DesignParams DesignParams { get; }
        public HorizontalOutputParams HorOutputParam { get; }
        public IObservableList<CrossSections.CrossSection> UserCrossSections { get; }

        /// <summary>
        /// Looked up through the project container on every read, so it follows any change to
        /// Road.JunctionStart.
        /// </summary>
        public JunctionTEngine JunctionStart => _enginesContainer.GetEngine(Road.JunctionStart);
        public JunctionTEngine JunctionEnd => _enginesContainer.GetEngine(Road.JunctionEnd);

        /// <summary>
        /// Public delegate field. It is invoked after the road offsets' total length has been set
        /// from Length, both during construction and on each queued update.
        /// </summary>
        public EventHandler RoadStringUpdated;

        #endregion

        #region Constructor

        /// <summary>
        /// Superelevation, CurveWideningEngine, Geometries and GroundLevels receive this engine
        /// before construction finishes, so they only see the properties assigned above them.
        /// </summary>
        public RoadStringEngine(
            RoadString road,
            IMasterParameter masterParameter,
            DesignParams param,
            PlatformSettings platformParam,
            CrossSectionParams crossSectionParam,
            VerticalAlignmentParams vertParam,
            ProjectEngine enginesContainer,
            RoadGroundLevelsFactory groundLevels,
            HorizontalOutputParams horOutputParam)
            : base(masterParameter)
        {
            // Set before the first RaisePropertyChanged so that notifications raised during
            // construction do not trigger Length or road updates.
            _isInitializing = true;
            _enginesContainer = enginesContainer;
            HorOutputParam = horOutputParam;
            Road = road;
            RaisePropertyChanged(nameof(Road));
            DesignParams = param;
            HorizontalAlignment = new HorizontalAlignmentEngine(road.HorizontalAlignment, road, masterParameter, param);

            //Create Design Provider for veritcal design speed
            _designSpeedProvider = new DesignProvider(HorizontalAlignment);
              
            // The factories give every vertical line and curve engine the horizontal alignment.
            // Curves also get vertParam and the shared design-speed provider.
            VerticalAlignment = new VerticalAlignmentEngine(
                HorizontalAlignment,
                masterParameter,
                road.VerticalAlignment,
                platformParam,
                (VerticalLine l, EngineMapping<VerticalLine, VerticalCurve, VerticalLineEngine, VerticalCurveEngine> m)
                    => new VerticalLineEngine(l, m, HorizontalAlignment),
        (VerticalCurve c, EngineMapping<VerticalLine, VerticalCurve, VerticalLineEngine, VerticalCurveEngine> m)
                    => new VerticalCurveEngine(c, m, HorizontalAlignment, vertParam, _designSpeedProvider));

            RaisePropertyChanged(nameof(HorizontalAlignment));
            RaisePropertyChanged(nameof(VerticalAlignment));

            Superelevation = new SuperelevationFacade(this, param);
            RaisePropertyChanged(nameof(Superelevation));

            CurveWideningEngine = new WideningEngine(this, param.Horizontal, param.RoadWidth.CurveWideningsData);
            RaisePropertyChanged(nameof(CurveWideningEngine));

            //Assigned designspeed provide to newly added vertical curves
            ((System.Collections.Specialized.INotifyCollectionChanged)VerticalAlignment.Curves).CollectionChanged += OnVertCurvesChanged;

            Geometries = new RoadGeometries(this, platformParam, HorOutputParam);
            RaisePropertyChanged(nameof(Geometries));

            GroundLevels = groundLevels.Create(this);
            RaisePropertyChanged(nameof(GroundLevels));

            _xSectMapping = ObservableCollectionMapping
                .Create(road.CrossSections,
                    x => new CrossSections.CrossSection(x, Geometries, false));
            UserCrossSections = _xSectMapping.Collection.Wrap();

            _crossSectionParams = crossSectionParam;

            // _endAreas is still null at this point, so this call mainly raises EndAreaDefinition
            // on a background task.
            UpdateEndAreas();

            // Writes the initial total length into the road offsets without the raising update
            // path, but still fires RoadStringUpdated.
            UpdateRoadWithoutRaising();

            // Subscriptions are attached only after the initial state is built. Horizontal
            // geometry changes, added or removed cross sections, any CrossSectionParams property
            // change and a ChainageOffset change all invalidate the end areas.
            _horzMonitor = new HorzGeometryMonitor(Geometries, Road.HorizontalAlignment);
            _horzMonitor.Notify += (o, e) => UpdateEndAreas();
            road.CrossSections.CollectionChanged += (o, e) => UpdateEndAreas();
            _crossSectionParams.PropertyChanged += (o, e) => UpdateEndAreas();
            Road.PropertyChanged += OnRoadChanged;

            _isInitializing = false;
        }

        /// <summary>
        /// Only ChainageOffset matters here, because EndAreaDefinition labels its sections with a
        /// formatter offset by it.
        /// </summary>
        private void OnRoadChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Road.ChainageOffset))
            {
                UpdateEndAreas();
            }
        }

        /// <summary>
        /// Disposes and drops the cached end areas on a thread-pool task, then raises the change
        /// outside the lock so a listener that reads EndAreaDefinition can take the lock and
        /// rebuild. When calls overlap, each disposes whatever is cached at that moment.
        /// </summary>
        private void UpdateEndAreas()
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                lock (_endAreasLock)
                {
                    _endAreas?.Dispose();
                    _endAreas = null;
                }
                RaisePropertyChanged(nameof(EndAreaDefinition));
            });
        }

        /// <summary>
        /// Keeps every vertical curve in the collection linked to the shared design-speed provider.
        /// Removed curves have their provider cleared and added curves receive it.
        /// </summary>
        private void OnVertCurvesChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (VerticalCurveEngine c in e.OldItems.Cast<VerticalCurveEngine>())
                    c.Data.DesignProvider = null;
            }

            if (e.NewItems != null)
            {
                foreach (VerticalCurveEngine i in e.NewItems.Cast<VerticalCurveEngine>())
                    i.Data.DesignProvider = _designSpeedProvider;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Length has no delegator of its own. When IsHorizontalUpdating turns false, a Length
        /// change is raised, and that change queues UpdateRoad, so the total length is pushed only
        /// once a horizontal update has finished.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (_isInitializing) return;


            if (args.PropertyName == nameof(IsHorizontalUpdating) && !IsHorizontalUpdating)
            {
                RaisePropertyChanged(nameof(Length));
            }

            if (args.PropertyName == nameof(Length))
            {
                QueuedAction(UpdateRoad);
            }
        }

        /// <summary>
        /// Uses the raising form of the total-length update, unlike the constructor's path, and
        /// then notifies RoadStringUpdated listeners.
        /// </summary>
        private void UpdateRoad()
        {
            Road.RoadOffsets.UpdateTotalLength(Length);
            RoadStringUpdated?.Invoke(this, EventArgs.Empty);
        }

        private void UpdateRoadWithoutRaising()
        {
            Road.RoadOffsets.UpdateTotalLengthWithoutRaising(Length);

            RoadStringUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sums the Before widths of the side's items in iteration order, stopping at the first
        /// CutsideDrainReserve, or at the end of the side if there is none. All carriageways
        /// together count once, as the widened total from GetTotalCarriagewayWidth, and later
        /// carriageways add nothing. Example: Carriageway, Carriageway, shoulder 1.5,
        /// CutsideDrainReserve, with a widened total of 7.2, gives 7.2 + 1.5 = 8.7.
        /// </summary>
        public double CutsideDrainInnerWidth(double ch, RoadOffsetsSide offsetSide, RoadOffsetDirection direction)
        {
            double innerWidth = 0.0;
            bool carriagewaysAdded = false;
            foreach (RoadOffsetItem item in offsetSide)
            {
                if (item is CutsideDrainReserve) return innerWidth;
                if (item is Median)
                {
                    innerWidth += item.WidthAt(ch).Before;
                }
                else if (item is Carriageway)
                {
                    if (!carriagewaysAdded)
                    {
                        double carriagewayWidth = GetTotalCarriagewayWidth(ch, direction).Before;
                        carriagewaysAdded = true;
                        innerWidth += carriagewayWidth;
                    }
                }
                else
                {
                    double itemWidth = item.WidthAt(ch).Before;
                    innerWidth += itemWidth;
                }
            }
            return innerWidth;
        }

        /// <summary>
        /// Uses the same summation as CutsideDrainInnerWidth but stops at whichever comes first, a
        /// FillsideVerge or a CutsideDrainReserve. Medians and other items add their Before width,
        /// and the carriageways are counted once as the widened total.
        /// </summary>
        public double FillsideVergeInnerWidth(double ch, RoadOffsetsSide offsetSide, RoadOffsetDirection direction)
        {
            double innerWidth = 0.0;
            bool carriagewaysAdded = false;
            foreach (RoadOffsetItem item in offsetSide)
            {
                if (item is FillsideVerge || item is CutsideDrainReserve) return innerWidth;
                if (item is Median)
                {
                    innerWidth += item.WidthAt(ch).Before;
                }
                else if (item is Carriageway)
                {
                    if (!carriagewaysAdded)
                    {
                        double carriagewayWidth = GetTotalCarriagewayWidth(ch, direction).Before;
                        carriagewaysAdded = true;
                        innerWidth += carriagewayWidth;
                    }
                }
                else
                {
                    double itemWidth = item.WidthAt(ch).Before;
                    innerWidth += itemWidth;
                }
            }
            return innerWidth;
        }

        #endregion

        [Delegator(nameof(Road), nameof(RoadString.Mark))]
        public string Mark
        {
            get => Road.Mark;
        }

        [Delegator(nameof(Road), nameof(RoadString.RoadOffsets), "**items**")]
        public int NrOfLanes
        {
            // Counts Carriageway items across both sides, so a road with two carriageways on each
            // side reports 4.
            get => Road.RoadOffsets.Left.Concat(Road.RoadOffsets.Right).Count(o => o is Carriageway);
        }

        /// <summary>
        /// Mirrors the horizontal alignment's total length. Its change notification comes from
        /// OnMyPropertyChanged, not from a delegator.
        /// </summary>
        public double Length
        {
            get => HorizontalAlignment.TotalLength;
        }

        [Delegator(nameof(HorizontalAlignment), nameof(HorizontalAlignmentEngine.IsUpdating))]
        public bool IsHorizontalUpdating
        {
            get => HorizontalAlignment.IsUpdating;
        }

        [Delegator(nameof(VerticalAlignment), nameof(VerticalAlignmentEngine.IsUpdating))]
        public bool IsVerticalUpdating
        {
            get => VerticalAlignment.IsUpdating;
        }

        /// <summary>
        /// True while either alignment is still updating, and re-raised whenever either flag
        /// changes.
        /// </summary>
        [Delegator(nameof(IsHorizontalUpdating))]
        [Delegator(nameof(IsVerticalUpdating))]
        public bool IsUpdating
        {
            get => (IsHorizontalUpdating || IsVerticalUpdating);
        }

        public double GetElevation(double chainage)
        {            
            return VerticalAlignment.GetElevation(chainage);
        }

        /// <summary>
        /// Generates sections at each interval, with an interval of 0 treated as 25. The two ends
        /// are pulled in by eps but labelled with the true chainages. Example: Length 100 and
        /// interval 25 give 0.001 (labelled 0), 25, 50, 75, and 99.999 (labelled 100), because
        /// round(100,3) is not below 99.999. A Length of zero or less yields no sections at all.
        /// </summary>
        public IEnumerable<CrossSections.CrossSection> GetAllCrossSections(IChainageFormatter formatter, CrossSectionParams crossSectionParams)
        {
            if (Length <= 0) return Enumerable.Empty<CrossSections.CrossSection>();
            double leftOffset = crossSectionParams.LeftOffset;
            double rightOffset = crossSectionParams.RightOffset;

            double interval = crossSectionParams.Interval;
            if (interval == 0) interval = 25.0;

            double eps = 0.001;

            double last = Math.Round(Length - eps, 3);
            List<CrossSections.CrossSection> list = new List<CrossSections.CrossSection>();
            list.Add(new CrossSections.CrossSection(eps, leftOffset, rightOffset, Geometries, formatter.Format(0.0), false));
            for (double x = interval; Math.Round(x, 3) < last; x += interval)
            {                
                    list.Add(new CrossSections.CrossSection(x, leftOffset, rightOffset, Geometries, formatter, false));
            }
            list.Add(new CrossSections.CrossSection(last, leftOffset, rightOffset, Geometries, formatter.Format(Length), false));
            // User sections are appended after the end section, so it keeps this index.
            int endIndex = list.Count - 1;

            foreach (Data.Entities.CrossSections.CrossSection userXSect in Road.CrossSections)
            {
                CrossSections.CrossSection userXSectEngine = new CrossSections.CrossSection(userXSect, Geometries, formatter, true);
                // Exact double equality, so a user section only replaces a generated one at an
                // identical chainage.
                int index = list.FindIndex(y => y.Chainage == userXSect.Chainage);                 //-1 if not found

                // A user section at 0 always replaces the first generated section, and one at or
                // beyond the rounded end replaces the end section, so the road ends always keep
                // exactly one section each.
                if (userXSect.Chainage == 0.0)
                    index = 0;
           else if (Math.Round(userXSect.Chainage, 3) >= last)            
                    index = endIndex;
                
                // Replacements are made whether or not the user section is valid. Sections that
                // match nothing are appended only when IsValid.
                if (index > -1)
                {
                    list[index] = userXSectEngine;
                }
                else if (userXSectEngine.IsValid)
                {
                    list.Add(userXSectEngine);
                }
            }

            // DistinctBy keeps the first section at each chainage, so among appended user sections
            // with equal chainages the earliest one wins, and the result is then sorted by
            // chainage.
            return list.DistinctBy(cs => cs.Chainage).OrderBy(cs => cs.Chainage);
        }

        /// <summary>
        /// Shares the curve widening evenly among the side's carriageways. Example: a widened total
        /// of 7.6 against a planned 7.0 across 2 carriageways gives 0.3 per lane.
        /// </summary>
        private Width WideningPerLane(double chainage, RoadOffsetDirection side)
        {
            Width totalCarriagewayWidth = GetTotalCarriagewayWidth(chainage, side);
            RoadOffsetsSide roadOffsetSide = (side == RoadOffsetDirection.Left) ? Road.RoadOffsets.Left : Road.RoadOffsets.Right;
            Width plannedCarriagewayWidth = roadOffsetSide.CarriagewayWidth(chainage);
            return (totalCarriagewayWidth - plannedCarriagewayWidth) / roadOffsetSide.Carriageways.Count;
        }

        #region SuperelevationEngine

        /// <summary>
        /// Starts from the vertical alignment elevation at the chainage. For each item before the
        /// lane on its side, it adds the cross slope times the larger of the Before and After
        /// widths, plus ElevationAdjustment, and carriageways include their share of the widening.
        /// Example: 100.0 with one 3.5 carriageway widened by 0.25 at -2.5% gives 100 - 0.09375 =
        /// 99.90625.
        /// </summary>
        public double GetInnerElevation(double chainage, RoadOffsetItem lane)
        {
            double elevation = VerticalAlignment.GetElevation(chainage);
            RoadOffsetsSide roadSide = Road.RoadOffsets.GetOffsets(lane);
            // Decided by reference comparison with the left collection, so any lane whose side is
            // not Left is treated as Right.
            RoadOffsetDirection side = (roadSide == Road.RoadOffsets.Left) ? RoadOffsetDirection.Left : RoadOffsetDirection.Right;

            if (lane is FillsideVerge)
            {
                //elevation at outer side of fillside verge returned, so adjust to inner side
                foreach (RoadOffsetItem item in roadSide.TakeWhile(i => (i != lane) && !(i is CutsideDrainReserve)))
                {
                    Width width = item.WidthAt(chainage);
                    if (item is Carriageway)
                    {
                        width += WideningPerLane(chainage, side);
                    }
                    elevation += Superelevation.GetCrossSlope(item, chainage, side) * Math.Max(width.Before, width.After) + item.ElevationAdjustment;
                }
                return elevation;
            }
            else
            {
                foreach (RoadOffsetItem item in roadSide.TakeWhile(i => i != lane))
                {
                    Width width = item.WidthAt(chainage);
                    if (item is Carriageway)
                    {
                        width += WideningPerLane(chainage, side);
                    }
                    elevation += Superelevation.GetCrossSlope(item, chainage, side) * Math.Max(width.Before, width.After) + item.ElevationAdjustment;
                }
                return elevation;
            }
        }

        /// <summary>
        /// Adds the lane's own cross-slope rise across its widened width to its inner elevation.
        /// The side here is found by searching Left for the lane itself.
        /// </summary>
        public double GetOuterElevation(double chainage, RoadOffsetItem lane)
        {
            double innerElevation = GetInnerElevation(chainage, lane);
            RoadOffsetDirection side = (Road.RoadOffsets.Left.Contains(lane)) ? RoadOffsetDirection.Left : RoadOffsetDirection.Right;
            Width width = lane.WidthAt(chainage);
            if (lane is Carriageway)
            {
                width += WideningPerLane(chainage, side);
            }

            return innerElevation + Superelevation.GetCrossSlope(lane, chainage, side) * Math.Max(width.Before, width.After);
        }

        /// <summary>
        /// Returns an empty Width when the side has no carriageway. Otherwise it adds to the
        /// planned width the absolute difference between the widening offset at this side's last
        /// carriageway and the road's overall widening offset at the chainage. Each call passes one
        /// chainage, so Single takes the only value.
        /// </summary>
        public Width GetTotalCarriagewayWidth(double chainage, RoadOffsetDirection side)
        {
            RoadOffsetsSide roadOffsetSide = (side == RoadOffsetDirection.Left) ? Road.RoadOffsets.Left : Road.RoadOffsets.Right;
            Carriageway lastcarriageway = roadOffsetSide.Carriageways.LastOrDefault();
            if (lastcarriageway == null) return new Width();
            Width plannedCarriagewayWidth = roadOffsetSide.CarriagewayWidth(chainage);
            double widening = CurveWideningEngine.GetWideningOffsets(new[] { chainage }, lastcarriageway, side).Single();
            double widening1 = CurveWideningEngine.GetWideningOffsets(new[] { chainage }).Single();
            return plannedCarriagewayWidth.Add(new Width(Math.Abs(widening - widening1)));

        }


        #endregion

        #region End Area

        /// <summary>
        /// Builds RoadEndAreas on demand from all sections, labelled with chainages offset by
        /// Road.ChainageOffset and using the section interval times 1000. The lock is held during
        /// the build, so UpdateEndAreas cannot dispose an object that is half built, and other
        /// readers wait for the same instance.
        /// </summary>
        public IEndAreaDefinition EndAreaDefinition
        {
            get
            {
                lock (_endAreasLock)
                {
                    if (_endAreas == null)
                        _endAreas = new RoadEndAreas(this, GetAllCrossSections(new OffsetFormatter(new ChainageFormatter(0, false), Road.ChainageOffset), _crossSectionParams), _crossSectionParams.Interval * 1000);
                    return _endAreas.Definition;
                }
            }
        }
        #endregion
    }

    //calculate R value of TOE drain format
    //R0 is inverse of 1st slope
    //R1 is inverse of 2nd slope (drop down)
    //R2 is inverse of 3rd slope (flat to the bottom at point 3) 
    //R3 is the 4th slope (to inner otea point 4)
    //-ve if to the opposite direction
    public class TOEDrainElevationCalc
    {
        /// <summary>
        /// Public field read by GeneratePts, and it can be replaced after construction.
        /// </summary>
        public TOEDrainDimension _dimension;

        public TOEDrainElevationCalc(TOEDrainDimension dimension)
        {
            _dimension = dimension;
        }
        /// <summary>
        /// Walks outward from startPt in four steps, scaling every dimension by 1000. It falls by
        /// R0 over FlatLength and by R1 over X1, stays flat over X2, then rises by R3 over X3, and
        /// toLeft flips only the X direction. Sorting by X makes a leftward profile come out in
        /// ascending X as well. Example: start (0,0), FlatLength 0.5 and R0 0.04 give a second
        /// point of (500,-20) going right.
        /// </summary>
        public List<PointD> GeneratePts(PointD startPt, bool toLeft)
        {
            double iToLeft = toLeft ? -1.0 : 1.0;
            List<PointD> pts = new List<PointD>();
            double curX = startPt.X;
            double curY = startPt.Y;
            //first point
            pts.Add(new PointD(curX, curY));
            //Calculate Second point 
            curX += iToLeft * _dimension.FlatLength * 1000;
            curY += -_dimension.R0 * _dimension.FlatLength * 1000;
            pts.Add(new PointD(curX, curY));

            //calcualate third point        
            curX += iToLeft * _dimension.X1 * 1000;
            curY += -_dimension.R1 * _dimension.X1 * 1000;
            pts.Add(new PointD(curX, curY));

            //calulate fourth point
            curX += iToLeft * _dimension.X2 * 1000;
            curY += 0;
            pts.Add(new PointD(curX, curY));

            //calucalate last point
            curX += iToLeft * _dimension.X3 * 1000;
            curY += _dimension.R3 * _dimension.X3 * 1000;
            pts.Add(new PointD(curX, curY));

            //sort based on chainage
            pts.Sort((p1, p2) => p1.X.CompareTo(p2.X));

            return pts;
        }
    }

    /// <summary>
    /// Describes a viewport as a rectangle lying on the straight chord between two centreline
    /// points of the road's horizontal alignment.
    /// </summary>
    public class ViewportBoxEngine : ObservableObject, IPolygonEntity
    {
        public Data.Entities.ViewportBox Viewport { get; }
        public RoadStringEngine Engine { get; }

        public ViewportBoxEngine(RoadStringEngine engine,
            Data.Entities.ViewportBox viewport)
        {
            Engine = engine;

            Viewport = viewport;
        }

        public PolygonD Shape
        {
            get
            {
                // A start chainage that is not on the alignment falls back to 0, and an end
                // chainage that is not on it falls back to the total length.
                double startLength = Engine.HorizontalAlignment.ContainsChainage(Viewport.StartChainage) ? Viewport.StartChainage : 0.0;

                PointD startPointG = Engine.HorizontalAlignment.PointAt(startLength, 0.0);

                double endLength = Engine.HorizontalAlignment.ContainsChainage(Viewport.EndChainage) ? Viewport.EndChainage : Engine.HorizontalAlignment.TotalLength;
                PointD endPointG = Engine.HorizontalAlignment.PointAt(endLength, 0.0);

                LineD line = new LineD(startPointG, endPointG);

                PolygonD polygon = new PolygonD();
                // The corners go top-start, top-end, bottom-end, bottom-start, which gives a
                // non-crossing ring. BottomHeight is negated so it lies on the other side of the
                // chord.
                polygon.Add(line.GetPerpPoint(Viewport.TopHeight, 0));
                polygon.Add(line.GetPerpPoint(Viewport.TopHeight, 1));
                polygon.Add(line.GetPerpPoint(-Viewport.BottomHeight, 1));
                polygon.Add(line.GetPerpPoint(-Viewport.BottomHeight, 0));
                return polygon;
            }
        }

    }

    #region GroundlevelEngine

    /// <summary>
    /// Keeps the shared terrain mesh container and model parameters so that every road engine gets
    /// its own RoadGroundLevels bound to them.
    /// </summary>
    public class RoadGroundLevelsFactory
    {
        private readonly CurrentTerrainMeshContainer _mesh;
        private readonly EW3D.Data.Parameters.Model _params;

        public RoadGroundLevelsFactory(
                    CurrentTerrainMeshContainer mesh,
                    EW3D.Data.Parameters.Model param)
        {
            _params = param;

            _mesh = mesh;
        }

        public RoadGroundLevels Create(RoadStringEngine engine)
        {
            return new RoadGroundLevels(engine, _mesh, _params);
        }
    }

    /// <summary>
    /// Samples the current terrain along a road's centreline and caches the resulting list of
    /// levels.
    /// </summary>
    public class RoadGroundLevels : CachingObservableObject
    {
        public CurrentTerrainMeshContainer ZFinder { get; set; }
        RoadStringEngine Road { get; set; }
        EW3D.Data.Parameters.Model Params { get; set; }

        public RoadGroundLevels(RoadStringEngine road, CurrentTerrainMeshContainer mesh,  EW3D.Data.Parameters.Model param)
        {
            Road = road;
            RaisePropertyChanged(nameof(Road));
            ZFinder = mesh;
            RaisePropertyChanged(nameof(ZFinder));
            Params = param;
            RaisePropertyChanged(nameof(Params));
        }

        [Delegator(nameof(Params), nameof(Params.ContourInterval))]
        public int Interval
        {
            get
            {
                // ContourInterval is scaled by 0.001 and truncated. Example: 2500 gives 2, while
                // 800 gives 0 and so falls back to 5.
                int intr = (int)(Params.ContourInterval * 0.001);
                if (!(intr > 0))
                {
                    intr = 5;
                }
                return intr;
            }
        }

        [Delegator(nameof(Interval))]
        [Delegator(nameof(Road), nameof(RoadStringEngine.Length))]
        [Delegator(nameof(ZFinder), nameof(ZFinder.ZValueFinder))]
        public IList<double> GroundLevels
        {
            // Cached until Interval, the road Length or the mesh's ZValueFinder changes. Sampling
            // starts at chainage 0 in steps of Interval, and a road of zero or negative length
            // yields an empty list.
            get => GetCached(() => {
                List<double> list = new List<double>();
                if (Road.Length > 0)
                {
                    foreach (double chainage in EnumerableExtensions.Iterate(0.0, Road.Length, Interval))
                    {
                        list.Add(GetGroundLevelAt(chainage));
                    }
                }
                return list;
            }, nameof(GroundLevels));
        }

        /// <summary>
        /// The centreline point is scaled by 1000 for the terrain query and the found Z is scaled
        /// back by 1000. The result is NaN when there is no Z finder or when the point's X is NaN.
        /// </summary>
        public double GetGroundLevelAt(double chainage)
        {
            DALSARIO.EW3D.EWEngine.AdvancedGeometry.IZValueFinder zFinder = ZFinder.ZValueFinder;
            if (zFinder != null)
            {
                DALSARIO.Geometry.Point3D pointOnRoad = Road.Geometries.GetPointOnMarkedStringLine(chainage, 0.0) * 1000;
                if (double.IsNaN(pointOnRoad.X))
                {
                    return double.NaN;
                }
                return zFinder.FindZ(pointOnRoad.ToPointD()) / 1000.0;
            }
            return double.NaN;
        }
    }

    #endregion
}
