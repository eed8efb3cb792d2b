using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.RenviTra.Engine.Junctions;
using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.Parameters.Road;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace DALSARIO.RenviTra.Engine
{
    /// <summary>
    /// RoadString is the main container for a road object.
    /// It contains horizontal, vertical, superelevation and road width data.
    /// </summary>
    public class RoadString : CachingObservableObject, IRoadString, IMESCopy<RoadString>, IMESSerialize
    {
        public static PlatformGeneratorFactory.PlatformGeneratorEnumeratedType PlatformGeneratorType = PlatformGeneratorFactory.PlatformGeneratorEnumeratedType.Normal;
        /// <summary>
        /// The factory is built lazily, once per application domain. Both generators are registered
        /// before first use, so GetGenerator can resolve either PlatformGeneratorType value.
        /// </summary>
        private static Lazy<PlatformGeneratorFactory> facLz = new Lazy<PlatformGeneratorFactory>(() =>
        {
            var result = new PlatformGeneratorFactory();
            result.Register(new FlowingFlatPlatformGenerator());
            result.Register(new AdvancePlatformGenerator());
            return result;
        });

        /// <summary>
        /// The default rate of super elevation applicable for a road alignment,
        /// if a value is not trivially found for a different alignment.
        /// The value is a ratio between 0 and 1.
        /// Defaulted to 2.5% = 0.025.
        /// This is a static field and thus applicable for the application domain,
        /// and not this instance of the class.
        /// </summary>
        public static double DefaultSuperERate = .025;
        /// <summary>
        /// Whether the verges will be computed with a fixed slope, 
        /// independently of the shoulder
        /// </summary>
        public static bool IsSlopeIndependentVerge = false;
        /// <summary>
        /// If the verges will have a fixed independent slope, what will the value be?
        /// </summary>
        public static double VergeSlope = 0.04;
        /// <summary>
        /// A default table for MaxGradient based on the speed index. 
        /// The dictionary contains the ratio, not the percentage.
        /// The index will be the integer part of the speed.
        /// </summary>
        /// <remarks>The index ideally should match the one used in a standard class
        /// but it is difficult to conceptually correct given different standards
        /// operators.</remarks>
        public static Dictionary<int, decimal> MaxRelativeGradient = new Dictionary<int, decimal>
        {
            {0, 1.0m },
            {10, 1.0m },
            {20, 1.0m },
            {30, 1.0m },
            {40, 1.0m },
            {50, 1.0m },
        };
        /// <summary>
        /// A default table for VMax gradient calculation
        /// </summary>
        public static Dictionary<int, decimal> AdjustmentFactors = new Dictionary<int, decimal>
        {
            {0, 1.0m },
            {1, 1.0m },
            {2, 1.0m },
            {3, 1.0m },
            {4, 1.0m },
        };

        /// <summary>
        /// Factor to use in case the road alignment does not
        /// encounter an existing carriageway. This is obsolete for
        /// having super elevation as data variable on each HorzCurve.
        /// </summary>
        public static double RunoffLengthRatio;
        /// <summary>
        /// All chainage comparisons and cached distances are rounded to 3 decimals (millimetres if
        /// the units are metres). This keeps the distance sets in GetGeometry and GetHorzDistances
        /// from collecting near-duplicates.
        /// </summary>
        static int ROUNDING = 3;

        public double CWThickness { get; set; }
        public double ShoulderThickness { get; set; }
        /// <summary>
        /// transient variable for generality
        /// </summary>
        private List<CrossSectionUser> _crossSections = new List<CrossSectionUser>();

        #region Public properties
        /// <summary>
        /// Unique ID of a road. Is set when adding to a project, and is never user-specified.
        /// </summary>
        public int ID { get; internal set; }
        /// <summary>
        /// Internal use only - do not use.
        /// Returns the raw name which might be empty or null.
        /// </summary>
        /// <remarks>Use Mark instead</remarks>
        public string InternalMark
        {
            get
            {
                if (string.IsNullOrEmpty(_mark))
                {
                    return "";
                }
                return _mark;
            }
        }
        /// <summary>
        /// Get the user-specified name of the road. If it was not set, returns road+number.
        /// Properly formatted <![CDATA[<_>]]> will be replaced with the ID.
        /// </summary>
        public string Mark
        {
            get
            {
                if (string.IsNullOrEmpty(_mark))
                {
                    return "road" + this.ID;
                }
                else
                {
                    // Only the exact token "<>" is replaced. For example, "R<>" with ID 7 gives
                    // "R7".
                    return _mark.Replace("<>", this.ID.ToString());
                }
            }
            set
            {
                _mark = value;
            }
        }
        private IRoadStandards _roadProject;
        public IRoadStandards RoadProject
        {
            get { return _roadProject; }
            set { _roadProject = value; }
        }
        /// <summary>
        /// Whether the road partially or wholly has ground level values
        /// </summary>
        public List<double> GndValues { get; private set; }
        /// <summary>
        /// The vertical interval where ground level values are defined. 
        /// According to requirements this value is defaulted to 5000.
        /// It is potentially dependent on road level of detailing (e.g. FR or Refined), 
        /// and/or variable for road factors (e.g. city or long highway)
        /// This is not to be confused with the ground level data interval.
        /// </summary>
        public int GndValueInterval { get; private set; } = 5000;

        /// <summary>
        /// Check if the road is a closed-loop road
        /// </summary>
        public bool IsClosed { get { return isClosedLoop(); } }
        /// <summary>
        /// A collection of horizontal alignment IP points which controls the construction
        /// lines and horizontal curves.
        /// </summary>
        public ObservableCollection<IPPoint> HorzIPPoints { get; }
        /// <summary>
        /// A collection of construction lines, each one connecting 2 horizontal alignment IP points.
        /// </summary>
        public ObservableCollection<ConstructionLine> HorzLines { get; }

        private IEnumerable<HorzCurve> MyHorzCurves { get { return this.HorzCurves.Cast<HorzCurve>(); } }
        /// <summary>
        /// A collection of horizontal curves, each one relies on 3 horizontal alignment IP points.
        /// </summary>
        public ObservableCollection<IHorzCurve> HorzCurves { get; }
        IEnumerable<IHorzCurve> IRoadString.HorzCurves
        {
            get
            {
                return HorzCurves;
            }
        }

        IEnumerable<ConstructionLine> IRoadString.HorzLines
        {
            get
            {
                return HorzLines;
            }
        }

        public const string GeneralizedWidthProperty = "GeneralizedWidth";
        /// <summary>
        /// The user-entered base road width
        /// </summary>
        public double GeneralizedWidth
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public const string DesignVehicleProperty = "DesignVehicle";
        /// <summary>
        /// The user-entered design vehicle type
        /// </summary>
        public CurveWideningData.VehicleType DesignVehicle
        {
            get { return Get<CurveWideningData.VehicleType>(); }
            set { Set(value); }
        }

        public SuperElevation SuperElevations { get; } = new SuperElevation();

        /// <summary>
        /// The maximum gradient derived from the design speeds of the horizontal elements.
        /// </summary>
        public double VMaxGradient { get; private set; } = 2;
        
        public enum SpiralCurveWidening
        {
            InsideOnly,
            BothSides
        }
        
        public const string SpiralWideningTypeProperty = "SpiralWideningType";
        /// <summary>
        /// Whether spiral curve widening should be on inside or across.
        /// </summary>
        public SpiralCurveWidening SpiralWideningType
        {
            get { return Get<SpiralCurveWidening>(); }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// An integer value valid for the whole road string. This value is the offset (ΔXXX)
        /// which will be added to all station calculation steps. It can be negative.
        /// By default it is zero.
        /// </summary>
        public int ChainageOffset { get; set; }
        /// <summary>
        /// The configured cross slope for shoulders. If this is null, shoulders are ignored.
        /// </summary>
        public const string ShoulderCrossSlopeProperty = "ShoulderCrossSlope";
        public double ShoulderCrossSlope
        {
            get { return Get<double>(); }
            set { Set(value); }
        }
        public const string RoadOffsets2Property = "RoadOffsets2";
        /// <summary>
        /// Road widths (2021). Contains all widths, including carriageways and medians.
        /// </summary>
        public RoadOffsetsEx RoadOffsets2
        {
            get { return Get<RoadOffsetsEx>(); }
            set
            {
                // The handler is moved from the old RoadOffsetsEx to the new one. Without the
                // unsubscribe, a replaced instance would keep raising NrOfLanes changes on this
                // road.
                if (RoadOffsets2 != null)
                {
                    RoadOffsets2.OffsetsChanged -= OnOffsetsChanged;
                }
                Set(value);
                if (RoadOffsets2 != null)
                {
                    RoadOffsets2.OffsetsChanged += OnOffsetsChanged;
                }
            }
        }

        private void OnOffsetsChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(NrOfLanesProperty);
        }

        public const string NrOfLanesProperty = "NrOfLanes";
        [Delegator(nameof(RoadOffsets2))]
        public int NrOfLanes
        {
            get
            {
                // The lane count is the number of CarriageWay2 entries on both sides. It is cached
                // and refreshed through the Delegator on RoadOffsets2 and the OffsetsChanged
                // handler.
                return GetCached(() =>
                {
                    if (RoadOffsets2 == null)
                    {
                        return 0;
                    }
                    return RoadOffsets2.ToList().Where(o => o is CarriageWay2).Count();
                }
                );
            }
        }
        /// <summary>
        /// Vertical points list
        /// </summary>
        public IList<VerticalPoint> VertPoints { get; set; }
        /// <summary>
        /// Tangent lines
        /// </summary>
        public IList<ElevationLine> VertLines { get; set; }
        /// <summary>
        /// Vertical curves list
        /// </summary>
        public IList<VertCurve> VertCurves { get; set; }
        #endregion

        #region transient properities

        /// <summary>
        /// A flag for whether a road has received any data.
        /// Indicates an empty road is only a 'placeholder'.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return string.IsNullOrEmpty(_mark) &&
                    HorzIPPoints.Count == 0;
            }
        }
        /// <summary>
        /// A flag for whether a road has enough horizontal alignment information.
        /// </summary>
        public bool IsHorizontalInputReady
        {
            get
            {
                return HorzIPPoints != null &&
                    HorzIPPoints.Count > 0 && HorzLines != null && HorzLines.Count > 0;
            }
        }
        /// <summary>
        /// A flag for whether a road has handled any road width input yet.
        /// </summary>
        public bool IsRoadWidthInputReady
        {
            get
            {
                return IsHorizontalInputReady &&
                    RoadOffsets2 != null;
            }
        }
        /// <summary>
        /// A flag for whether a road has enough superelevation information to compute itself
        /// </summary>
        public bool IsSuperEInputReady
        {
            get
            {
                return IsHorizontalInputReady &&
                    SuperElevations != null && SuperElevations.Any;
            }
        }
        /// <summary>
        /// Whether a road has enough vertical detailing information to compute itself
        /// </summary>
        public bool IsVerticalInputReady
        {
            get
            {
                return VertPoints != null && VertPoints.Count > 1 &&
                    VertLines != null && VertLines.Count > 0;
            }
        }
        /// <summary>
        /// A flag for watching if a road has the requisite input to begin detailing rules.
        /// As an example, if a road has horizontal analysis done and road width
        /// data inputted, it can be horizontally detailed.
        /// </summary>
        public bool CanDoHorizontalDetailing
        {
            get
            {
                return IsRoadWidthInputReady && IsAnalysedHorizontalAlignment;
            }
        }

        /// <summary>
        /// This holds the four analysis-state flags, indexed by AnalysedStates. Its bit layout is
        /// what Serialize writes as one Int32.
        /// </summary>
        private BitArray ba = new BitArray(5);

        /// <summary>
        /// AnalysedHorizontalAlignment indicates horizontal alignment is done with computation
        /// </summary>
        public bool IsAnalysedHorizontalAlignment
        {
            get { return ba.Get((int)AnalysedStates.Horizontal); }
            set { ba.Set((int)AnalysedStates.Horizontal, value); }
        }
        /// <summary>
        /// AnalysedRoadWidth indicates road width alignment is done with computation
        /// </summary>
        public bool IsAnalysedRoadWidth
        {
            get { return ba.Get((int)AnalysedStates.RW); }
            set { ba.Set((int)AnalysedStates.RW, value); }
        }
        /// <summary>
        /// AnalysedSuperElevation indicates road widthsuperelevation is done with computation
        /// </summary>
        public bool IsAnalysedSuperElevation
        {
            get { return ba.Get((int)AnalysedStates.SuperE); }
            set { ba.Set((int)AnalysedStates.SuperE, value); }
        }
        /// <summary>
        /// AnalysedVerticalAlignment indicates vertical alignment is done with computation
        /// </summary>
        public bool IsAnalysedVerticalAlignment
        {
            get { return ba.Get((int)AnalysedStates.Vertical); }
            set { ba.Set((int)AnalysedStates.Vertical, value); }
        }
        /// <summary>
        /// A flag for watching if a road has the requisite input to begin detailing rules.
        /// As an example, if a road has vertical analysis done and vertical input has been done
        /// it can be vertically detailed.
        /// </summary>
        public bool CanDoVerticalDetailing
        {
            get
            {
                return this.IsAnalysedVerticalAlignment && vertDataVerified &&
                    this.IsVerticalInputReady && this.IsSuperEInputReady;
            }
        }

        /// <summary>
        /// Whether the road has ground level values, either loaded from file or interpolated
        /// </summary>
        public bool HasGroundLevelValues { get { return GndValues != null && GndValues.Count > 0; } }

        /// <summary>
        /// A way to get a temporary lock of the geometry cache for multi-step events when it is 
        /// otherwise cleared out.
        /// Example is undo/redo.
        /// </summary>
        /// <param name="action"></param>
        public void WithGeometryLock(Action action)
        {
            // This holds the same monitor that GetGeometry, GetCWGeometry and ClearGeometryCache
            // take. ClearGeometryCache on another thread waits until the action finishes. On the
            // same thread the lock re-enters, so it does not block a clear made from inside the
            // action.
            lock (_geometryCache)
            {
                action.Invoke();
            }
        }
        #endregion

        #region Instance lifecycle methods and event handlers

        /// <summary>
        /// Construct a road instance with an ID
        /// </summary>
        /// <param name="id"></param>
        public RoadString(int id)
        {
            this.ID = id;
            this.HorzIPPoints = new ObservableCollection<IPPoint>();
            this.HorzLines = new ObservableCollection<ConstructionLine>();
            // The property-changed events are raised before the Delegator-tracked collections
            // exist for subscribers. Listeners attached after construction will not see them.
            RaisePropertyChanged(HorzLinesProperty);
            this.HorzCurves = new ObservableCollection<IHorzCurve>();
            RaisePropertyChanged(HorzCurvesProperty);
            this.VertPoints = new List<VerticalPoint>();
            this.VertLines = new List<ElevationLine>();
            this.VertCurves = new List<VertCurve>();
            this.PrepareSuperElevation();
            // Subscribing before DesignVehicle is set means the assignment below already goes
            // through OnMyPropertyChanged. It clears the caches, and UpdateCurveWidening returns
            // early because there is no widening table yet.
            this.PropertyChanged += OnMyPropertyChanged;
            DesignVehicle = CurveWideningData.VehicleType.B12m;
        }

        /// <summary>
        /// Construct a road instance with an ID
        /// </summary>
        /// <param name="id"></param>
        public RoadString(int id, IRoadStandards roadProject) : this(id)
        {
            this.RoadProject = roadProject;
        }

        /// <summary>
        /// Construct a road instance with a road project,
        /// taking it as the parent
        /// </summary>
        /// <param name="roadProject">A project containing this road</param>
        public RoadString(IRoadStandards roadProject)
            : this(0)
        {
            this.RoadProject = roadProject;
        }
        public const string HorzLinesProperty = "HorzLines";
        public const string HorzCurvesProperty = "HorzCurves";
        void OnMyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change to Length, design vehicle or spiral widening type moves the widening
            // stations, so the geometry and widening caches are dropped.
            if (e.PropertyName == LengthProperty
                || e.PropertyName == DesignVehicleProperty
                || e.PropertyName == SpiralWideningTypeProperty)
            {
                ClearCaches();
            }
            // The widening table is reapplied on a vehicle or lane-count change. Before the first
            // UpdateCurveWidening call with a table, _curveWideningData is null and this does
            // nothing.
            if (e.PropertyName == DesignVehicleProperty
                || e.PropertyName == NrOfLanesProperty)
            {
                UpdateCurveWidening(this._curveWideningData);
            }
        }
        
        private void ClearCaches()
        {
            ClearGeometryCache();
        }

        CurveWideningData _curveWideningData;
        public void UpdateCurveWidening(CurveWideningData table)
        {
            if (table == null) return;
            this._curveWideningData = table;
            foreach (var item in MyHorzCurves)
            {
                item.UpdateWidening(table);
            }
        }
        #endregion

        #region Public feature methods

        private bool isClosedLoop()
        {
            // A road counts as a loop when every construction line has a curve and the last curve
            // ends on the first IP point. Here N curves matched against N lines (rather than N-1)
            // is what marks the closure.
            return (HorzCurves.Count > 0 && HorzCurves.Count == HorzLines.Count &&
                HorzCurves.Last().SecondPoint == HorzIPPoints[0]);
        }

        /// <summary>
        /// IpPoint order-insensitive query for a Construction Line object
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <returns></returns>
        internal ConstructionLine MatchHzLine(IPPoint pt1, IPPoint pt2)
        {
            // SingleOrDefault throws if two lines join the same pair of points in either order.
            return HorzLines.SingleOrDefault(x => (x.FirstPoint == pt1 && x.SecondPoint == pt2) ||
            (x.FirstPoint == pt2 && x.SecondPoint == pt1));
        }
        /// <summary>
        /// Checks if the road have any road widths (carriageway, shoulder or verge)
        /// with values defined. If one returns false, it could still be possible
        /// that other values are true.
        /// </summary>
        /// <param name="hasLtOffset">Whether the road has any left hand side road width</param>
        /// <param name="hasRtOffset">Whether the road has any right hand side road width</param>
        public void HasRoadOffsets(out bool hasLtOffset, out bool hasRtOffset)
        {
            if (this.RoadOffsets2 == null)
            {
                hasLtOffset = hasRtOffset = false;
                return;
            }
            hasLtOffset = RoadOffsets2.GetLeftOffsets().Any();
            hasRtOffset = RoadOffsets2.GetRightOffsets().Any();
        }

        /// <summary>
        /// Checks if the road has a median
        /// </summary>
        /// <param name="hasLtMedian">Whether the median width is negative with respect to road centreline</param>
        /// <param name="hasRtMedian">Whether the median width is positive with respect to road centreline</param>
        /// <returns></returns>
        [Obsolete]
        public bool HasMedianOffset(out double hasLtMedian, out double hasRtMedian)
        {
            hasLtMedian = hasRtMedian = 0;
            if (this.RoadOffsets2 == null)
            {
                return false;
            }

            // The median widths are read at chainage 0 only. The left value is negated so that
            // left is reported on the negative side of the centreline.
            bool hasLtMedian1 = RoadOffsets2.GetMedianWidth(RoadOffsetDirection.Left, 0, out hasLtMedian, out double _);
            bool hasRtMedian1 = RoadOffsets2.GetMedianWidth(RoadOffsetDirection.Right, 0, out hasRtMedian, out double _);
            hasLtMedian *= -1;
            
            return hasLtMedian1 || hasRtMedian1;
        }
        /// <summary>
        /// Checks if the shoulders are configured for any value above zero.
        /// If one returns false, it could still be possible that the other returns true.
        /// </summary>
        /// <param name="hasLtShoulder">Whether the shoulder left of centreline is configured with a value greater than zero</param>
        /// <param name="hasRtShoulder">Whether the shoulder right of centreline is configured with a value greater than zero</param>
        /// <returns></returns>
        public bool HasShoulderOffset(out bool hasLtShoulder, out bool hasRtShoulder)
        {
            hasLtShoulder = hasRtShoulder = false;
            if (this.RoadOffsets2 == null)
            {
                return false;
            }
            double t1;
            double t2;
            // Only chainage 0 is checked, so a shoulder that starts further along reports false.
            hasLtShoulder = RoadOffsets2.GetShoulderWidth(RoadOffsetDirection.Left, 0, out t1, out t2);
            hasRtShoulder = RoadOffsets2.GetShoulderWidth(RoadOffsetDirection.Right, 0, out t1, out t2);
            return hasLtShoulder || hasRtShoulder;
        }
        /// <summary>
        /// Checks if the verges are configured for any value above zero.
        /// If one returns false, it could still be possible that the other returns true.
        /// </summary>
        /// <param name="hasLtVerge">Whether the verge left of centreline is configured with a value greater than zero</param>
        /// <param name="hasRtVerge">Whether the verge right of centreline is configured with a value greater than zero</param>
        /// <returns></returns>
        public bool HasVergeOffset(out bool hasLtVerge, out bool hasRtVerge)
        {
            hasLtVerge = hasRtVerge = false;
            if (this.RoadOffsets2 == null)
            {
                return false;
            }
            double t1;
            double t2;
            hasLtVerge = RoadOffsets2.GetVergeWidth(RoadOffsetDirection.Left, 0, out t1, out t2);
            hasRtVerge = RoadOffsets2.GetVergeWidth(RoadOffsetDirection.Right, 0, out t1, out t2);
            return hasLtVerge || hasRtVerge;
        }

        /// <summary>
        /// Clear all values
        /// </summary>
        public void Clear()
        {
            // The flags and cached results are reset before the collections are emptied. Setting
            // RoadOffsets2 to null also unsubscribes the offsets-changed handler.
            ba.SetAll(false);
            _stations = null;
            _vpoints = null;
            vertDataVerified = false;

            ClearCaches();
            HorzIPPoints.Clear();
            HorzLines.Clear();
            HorzCurves.Clear();
            RoadOffsets2 = null;
            SuperElevations.ClearData();
            VertPoints.Clear();
            VertLines.Clear();
            VertCurves.Clear();
        }
        /// <summary>
        /// Reset all data that the road generated
        /// </summary>
        /// <param name="clearRWData">Whether to remove all the road width and superelevation values</param>
        /// <param name="clearVtData">Whether to remove all the vertical coordinates and values</param>
        public void ResetIntermediateData(bool clearRWData, bool clearVtData)
        {
            if (clearRWData)
            {
                ClearCaches();
                IsAnalysedHorizontalAlignment = false;
                IsAnalysedRoadWidth = false;
                // Road widths are trimmed to the current length, which is computed before the
                // caches can be rebuilt. Any offset beyond the end of the road is cut.
                RoadOffsets2?.Trim(this.GetLength());

                SuperElevations.ClearData();
                IsAnalysedSuperElevation = false;
                PrepareSuperElevation();
            }
            // Vertical point names are refreshed on every reset, whether or not vertical data is
            // cleared, because the end name depends on the current road length.
            sortVtIPNames();
            if (clearVtData)
            {
                IsAnalysedVerticalAlignment = false;
                ClearGeometryCache();
            }
            _stations = null;
            _vpoints = null;
            vertDataVerified = false;
        }

        public void ResetIntermediateData_RW()
        {
            ClearCaches();
            IsAnalysedRoadWidth = false;
            SuperElevations.ClearData();
            IsAnalysedSuperElevation = false;
            PrepareSuperElevation();

            IsAnalysedVerticalAlignment = false;
            sortVtIPNames();
            _stations = null;
            _vpoints = null;
            vertDataVerified = false;
        }

        public void ResetIntermediateData_SuperE()
        {
            ClearGeometryCache();
            IsAnalysedSuperElevation = false;
            PrepareSuperElevation();

            IsAnalysedVerticalAlignment = false;
            sortVtIPNames();
            _stations = null;
            _vpoints = null;
            vertDataVerified = false;
        }

        /// <summary>
        /// Reset all results from analysis
        /// </summary>
        public void ResetIntermediateResults()
        {
            ClearGeometryCache();
            sortVtIPNames();
            IsAnalysedHorizontalAlignment = false;
            IsAnalysedRoadWidth = false;
            IsAnalysedSuperElevation = false;
            IsAnalysedVerticalAlignment = false;
            _stations = null;
            _vpoints = null;
            vertDataVerified = false;
        }

        /// <summary>
        /// Clear the intermediate caches of Geometry and computed widths
        /// </summary>
        public void ClearGeometryCache()
        {
            // The two caches use separate locks, so a reader of one can run while the other is
            // being cleared.
            lock (_rawDistances)
            {
                _rawDistances.Clear();
            }
            lock (_geometryCache)
            {
                _geometryCache.Clear();
            }
            // The widening cache is reset without a lock. GetCurveWideningData rebuilds it on the
            // next call.
            _wideningDataCache = null;
            // This fires on every clear, including the one from the constructor path. Subscribers
            // must tolerate being called before any geometry exists.
            GeometryChanged?.Invoke(this, new EventArgs());
        }
        /// <summary>
        /// Raised when the geometry is updated and need caches to be refreshed.
        /// </summary>
        public event EventHandler GeometryChanged;

        /// <summary>
        /// Set vertical point names if they do not exists.
        ///
        /// This method primarily generates the names for vertical intersection
        /// points which do not exist (no Mark). It also generates the name for the
        /// starting (VIP0/Start) and ending (VIP end/last/VIPN/Stop) if they are not
        /// defined (null or empty).
        /// </summary>
        /// <remarks> This method is good for a road string which contains both
        /// horizontal and vertical alignment, and if the road component had been
        /// loaded and edited for the vertical alignment.
        /// It is safe to call multiple times.
        /// </remarks>
        public void sortVtIPNames()
        {
            lock (vtlock)
            {
                if (VertPoints.Count == 0) return;
                int vipCounter = 1;
                VerticalPoint vertPoint = VertPoints.First();
                // The first point is renamed only if it is unnamed or carries an automatic name.
                // It becomes "Start" at chainage 0 and "VIP1" otherwise.
                if (vertPoint.Mark.Length == 0
                    || vertPoint.Mark.StartsWith("VIP")
                    || vertPoint.Mark.StartsWith("Start"))
                {
                    if (vertPoint.Chainage == 0)
                    {
                        vertPoint.Mark = "Start";
                    }
                    else
                    {
                        vertPoint.Mark = "VIP" + vipCounter++;
                    }
                }
                // Interior points are numbered by position, and the counter moves on even past
                // user-named points. For example, with points [Start, A, (blank), End] the blank
                // one becomes VIP2.
                for (int i = 1; i < this.VertPoints.Count - 1; i++)
                {
                    vertPoint = this.VertPoints[i];
                    if (vertPoint.Mark.Length == 0
                        || vertPoint.Mark.StartsWith("VIP")
                        || vertPoint.Mark == "Start"
                        || vertPoint.Mark == "End")
                    {
                        vertPoint.Mark = "VIP" + vipCounter;
                    }
                    vipCounter++;
                }
                if (this.VertPoints.Count > 1)
                {
                    vertPoint = this.VertPoints.Last();
                    if (vertPoint.Mark.Length == 0
                        || vertPoint.Mark.StartsWith("VIP")
                        || vertPoint.Mark.StartsWith("End"))
                    {
                        // The last point is called "End" only when it lies within 1 mm of the
                        // rounded road length. Otherwise it gets the next VIP number.
                        if (Math.Abs(vertPoint.Chainage - this.GetLength()) < .001)
                        {
                            vertPoint.Mark = "End";
                        }
                        else
                        {
                            vertPoint.Mark = "VIP" + vipCounter++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initialize the underlying road widths with a default value
        /// </summary>
        /// <param name="defaultRoadWidth">The default value of a half road width, single lane</param>
        public void PrepareRoadWidth(double defaultRoadWidth)
        {
            if (this.RoadOffsets2 == null)
            {
                // Both default carriageways run from 0 to the current rounded length. An existing
                // RoadOffsets2 is left as it is, and only GeneralizedWidth is updated.
                double q = this.GetLength();
                RoadOffsets2 = new RoadOffsetsEx();
                RoadOffsets2.AddCarriageway(RoadOffsetDirection.Left, "carriageway1", q, defaultRoadWidth, 0);
                RoadOffsets2.AddCarriageway(RoadOffsetDirection.Right, "carriageway2", q, defaultRoadWidth, 0);
            }
            this.GeneralizedWidth = defaultRoadWidth;
        }

        /// <summary>
        /// Initialize the underlying superelevation model
        /// </summary>
        public void PrepareSuperElevation()
        {
            SuperElevations.Prepare(this);
        }

        /// <summary>
        /// Compute VMax Gradient
        ///
        /// This is documented under/ RD-20-0305 TA-11 - 3. Horizontal Data.
        /// The page defines a table of values based on the designspedd index,
        /// and the level of the detailing (FR or Refined)
        /// </summary>
        /// <remarks>
        /// The current implementation of this method is not great.
        /// Pending a better understanding it limps along with some possibly
        /// undesirable side-effects at the moment.
        /// For one there is no distinction between the level of detailing.
        /// Second the final result is from a reduced analysis of all horizontal
        /// curves (excluding the first and last which are all zero)
        /// This has two special results, if any horizontal curve exists,
        /// the result is greater than zero, and occasionally the calculated
        /// result bumps up.In some cases where zero is expected the frontend
        /// will need to handle it
        /// </remarks>
        public void calcVMaxGradient()
        {
            // select the min gradient from all horizontal curves; and lines as well
            var best = enumVMaxGradient().Min();
            this.VMaxGradient = best;
        }

        IEnumerable<int> enumVMaxGradient()
        {
            foreach (var curve in HorzCurves)
            {
                yield return this.RoadProject.GradeProvider.GetMaxGrade(curve.Design, curve.UserDesignSpeed);
            }
            foreach (var line in HorzLines)
            {
                yield return this.RoadProject.GradeProvider.GetMaxGrade(line.Design, line.UserDesignSpeed);
            }
        }

        /// <summary>
        /// Get the user-defined cross sections of the road.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<CrossSectionUser> GetCustomCrossSection()
        {
            return _crossSections.AsReadOnly();
        }
        /// <summary>
        /// Add a user-defined cross section, or update the one at the same chainage.
        /// </summary>
        /// <param name="chainage"></param>
        /// <param name="leftOffset"></param>
        /// <param name="rightOffset"></param>
        public void AddCrossSection(double chainage, double leftOffset, double rightOffset)
        {
            // Cross sections are keyed by exact double equality on chainage. A value that differs
            // by rounding adds a new entry.
            var index = _crossSections.FindIndex(x => x.Chainage == chainage);
            if (index == -1)
            {
                _crossSections.Add(new CrossSectionUser
                {
                    Chainage = chainage,
                    LeftLength = leftOffset,
                    RightLength = rightOffset
                });
            }
            else
            {
                _crossSections[index].LeftLength = leftOffset;
                _crossSections[index].RightLength = rightOffset;
            }
        }

        public bool RemoveCrossSection(double chainage)
        {
            var index = _crossSections.FindIndex(x => x.Chainage == chainage);
            if (index != -1)
            {
                _crossSections.RemoveAt(index);
                return true;
            }
            return false;
        }

        public void ClearCrossSections()
        {
            _crossSections.Clear();
        }

        /// <summary>
        /// Get points list only composed from vert points and vert parabolas
        /// We would need this for 3D plots and such...
        /// </summary>
        /// <returns></returns>
        public IList<PointD> GetGeometryVert()
        {
            // This cache is cleared only by the reset methods and Clear, and not by
            // ClearGeometryCache.
            if (this._vpoints != null)
            {
                return this._vpoints;
            }
            // A vertical profile needs at least 2 points, one line per gap and one curve per
            // interior point. Anything less returns null.
            if (VertPoints.Count <= 1)
            {
                return null;
            }
            if (VertLines.Count < VertPoints.Count - 1)
            {
                return null;
            }
            if (VertCurves.Count < VertLines.Count - 1)
            {
                return null;
            }

            List<PointD> verPtList = new List<PointD>();

            // The polyline is the first point, then each curve's own points, then the last point.
            // The straight grades between curves are implied by consecutive points.
            verPtList.Add(VertPoints.First().ToPointD());
            for (int i = 0; i < VertCurves.Count; i++)
            {
                var pts = VertCurves[i].GetGeometry();
                verPtList.AddRange(pts);
            }
            verPtList.Add(VertPoints.Last().ToPointD());

            _vpoints = new List<PointD>(verPtList);

            return _vpoints;
        }

        /// <summary>
        /// Get composite points where each road width gets a polyline string
        /// </summary>
        /// <param name="roadOffset"></param>
        /// <param name="inMeter"></param>
        /// <param name="ZinMeter"></param>
        /// <returns></returns>
        public IList<RoadPlatform> Get2DPlatformEx(double roadOffset, bool inMeter, bool ZinMeter)
        {
            // At least two IP points, road widths and superelevation are needed. Otherwise there
            // is no platform, and null is returned.
            if (this.HorzIPPoints.Count < 2) return null;
            if (this.RoadOffsets2 == null) return null;
            if (this.SuperElevations == null) return null;

            var gen = facLz.Value.GetGenerator(PlatformGeneratorType);
            gen.ZinMeter = ZinMeter;
            gen.InMeter = inMeter;
            gen.CWThickness = this.CWThickness;
            gen.ShoulderThickness = this.ShoulderThickness;
            return gen.Generate(this);
        }

        /// <summary>
        /// A precision rounded-off version of Length for fast appcomputations.
        /// Rounded to 3 decimal points.
        /// </summary>
        /// <returns></returns>
        public double GetLength()
        {
            return Math.Round(Length, ROUNDING);
        }
        public const string LengthProperty = "Length";
        /// <summary>
        /// Get road's total length about the (0,0)
        /// </summary>
        [Delegator(nameof(HorzLines), "**items**", nameof(ConstructionLine.Length))]
        [Delegator(nameof(HorzCurves), "**items**", nameof(HorzCurve.Length))]
        [Delegator(nameof(HorzCurves), "**items**", nameof(HorzCurve.TangentLengthIn))]
        [Delegator(nameof(HorzCurves), "**items**", nameof(HorzCurve.TangentLengthOut))]
        [Delegator(nameof(HorzCurves), "**items**", nameof(HorzCurve.ActualCurveWidening))]
        public double Length
        {
            get
            {
                // Each curve's length is added and the tangent part it replaces is subtracted from
                // the adjoining lines. The subtraction is capped at the line length. For example,
                // lines 100 + 100 and a curve with length 30 and tangents 20 in and 20 out give
                // 200 + 30 − 20 − 20 = 190.
                return GetCached(() =>
                {
                    double result = 0;
                    foreach (var hl in HorzLines)
                    {
                        result += hl.Length;
                    }
                    foreach (var hc in HorzCurves)
                    {
                        result += hc.Length;
                        result -= Math.Min(hc.TangentLengthIn, hc.LineIn.Length);
                        result -= Math.Min(hc.TangentLengthOut, hc.LineOut.Length);
                    }
                    return result;
                });
            }
        }

        /// <summary>
        /// Get a chainage value relative to road's (not project) base chainage.
        /// This method is here for convenience only; no calculations are performed.
        /// </summary>
        /// <param name="absoluteChainage">Actual chainage valid on the map</param>
        /// <returns></returns>
        public double GetOffsetChainage(double absoluteChainage)
        {
            // A positive offset shifts reported chainages up. For example, with offset 1000,
            // absolute 250 is shown as 1250, and GetAbsoluteChainage maps it back.
            return absoluteChainage + this.ChainageOffset;
        }
        /// <summary>
        /// Get the actual chainage value valid on the map from an offset chainage
        /// entered by the user or reporting purposes.
        /// This method is here for convenience only; no calculations are performed.
        /// </summary>
        /// <param name="offsetChainage">Chainage val</param>
        /// <returns></returns>
        public double GetAbsoluteChainage(double offsetChainage)
        {
            return offsetChainage - this.ChainageOffset;
        }
        /// <summary>
        /// This is a public backdoor to recognized ground level values as interpolated,
        /// defined by a user, or provided by IMO or some other reliable source.
        /// It is recommended to have these values calculated at the given steps.
        /// </summary>
        /// <param name="interval">The interval between altitude values</param>
        /// <param name="zValues">A list of altitude values</param>
        public void SetGroundValues(int interval, List<double> zValues)
        {
            this.GndValueInterval = interval;
            // The list is copied, so later changes to the caller's list do not affect the road.
            this.GndValues = new List<double>(zValues);
        }

        public DALSARIO.Geometry.LineD GetBeginEndLine()
        {
            // The first line is reversed so that the returned line points outward from the road
            // start.
            LineD seg = HorzLines.First().ToLineD();
            return new LineD(seg.EndPoint, seg.StartPoint);
        }

        public LineD GetLastEndLine()
        {
            return HorzLines.Last().ToLineD();
        }

        /// <summary>
        /// Changes the first point of the horizontal alignment.
        /// </summary>
        /// <param name="E">Easting</param>
        /// <param name="N">Northing</param>
        public void ExtendBegin(double E, double N)
        {
            var initialPoint = this.HorzIPPoints.First();
            initialPoint.E = E;
            initialPoint.N = N;
            this.ResetIntermediateData(true, true);
        }

        /// <summary>
        /// Changes the last point of the horizontal alignment.
        /// </summary>
        /// <param name="E">Easting</param>
        /// <param name="N">Northing</param>
        public void ExtendEnd(double E, double N)
        {
            var initialPoint = this.HorzIPPoints.Last();
            initialPoint.E = E;
            initialPoint.N = N;
            this.ResetIntermediateData(true, true);
        }

        /// <summary>
        /// Get the chainage of a point on the road.
        /// This will always be relative to road base chainage.
        /// </summary>
        /// <param name="pt">Map coordinates</param>
        /// <returns>Absolute distance from road base, or -1 if the input point is not on road</returns>
        public double GetDistance(PointD pt)
        {
            double result;

            if (HorzCurves.Count == 0)
            {
                if (HorzLines.Count == 0)
                {
                    // With no lines the answer is 0. With lines but no curves only the first line
                    // is tested, and the out value is returned even when the point is off the
                    // line.
                    return 0;
                }
                HorzLines.First().IsPointOnSegment(pt, 1.0, out result);
                return result;
            }

            double tangentLengthOut = 0;
            if (IsClosed)
            {
                // On a closed road the first line starts after the last curve's outgoing tangent,
                // so that part is skipped on the first line.
                tangentLengthOut = HorzCurves.Last().TangentLengthOut;
            }

            double totalLength = 0, ratio;
            foreach (var item in this.MyHorzCurves)
            {
                var i1 = item.LineIn.ToLineD();
                var p1 = i1.Interpolate_Abs(tangentLengthOut);
                var p2 = i1.Interpolate_Abs(i1.Length - item.TangentLengthIn);
                var realLine = new LineD(p1, p2);
                // A ratio slightly outside 0..1, by up to 1e-4 of the segment, still counts. This
                // lets points at a tangent joint match instead of falling through.
                const double overshootTolerancePct = 1e-4;
                if (realLine.IsPointOnLine(pt, 1.0, out ratio)
                    && ratio >= 0 - overshootTolerancePct
                    && ratio <= 1 + overshootTolerancePct)
                {
                    totalLength += ratio * realLine.Length;
                    return totalLength;
                }
                else if (item.IsPointOnSegment(pt, out ratio))
                {
                    totalLength += realLine.Length;
                    // The curve returns a distance along itself, not a fraction, so it is added
                    // directly.
                    totalLength += ratio;
                    return totalLength;
                }
                else
                {
                    totalLength += realLine.Length;
                    totalLength += item.Length;
                    tangentLengthOut = item.TangentLengthOut;
                }
            }
            /// We do not have to take into consideration when the road is closed.
            /// The start and end are basically a semitangent and semi curve,
            /// and would be handled properly always by the for-loop.
            if (HorzLines.Last().IsPointOnSegment(pt, 1.0, out ratio))
            {
                // The ratio is a distance along the last line from its start, and the part covered
                // by the previous curve's tangent is subtracted.
                totalLength += ratio - tangentLengthOut;
                return totalLength;
            }

            return -1;
        }

        /// <summary>
        /// Get the elevation value at a given chainage
        /// </summary>
        /// <param name="chainage">Chainage value on the road</param>
        /// <returns></returns>
        public double GetElevation(double chainage)
        {
            if (VertCurves.Count == 0)
            {
                if (VertLines.Count > 0)
                {
                    return VertLines[0].GetElevationOnCurve(chainage);
                }
            }
            else
            {
                for (int i = 0; i < VertCurves.Count; i++)
                {
                    VertCurve vc = VertCurves[i];

                    // The curves must be sorted by chainage. A chainage before the first curve
                    // that applies uses the grade line from PVI1 to PVI2.
                    if (chainage < vc.VPC)
                    {
                        return VertLines.Where(x => x.FirstPoint == vc.PVI1
                            && x.SecondPoint == vc.PVI2).SingleOrDefault().GetElevationOnCurve(chainage);
                    }
                    else if (chainage >= vc.VPC && chainage <= vc.VPT)
                    {
                        return VertCurves[i].GetElevationOnCurve(chainage);
                    }
                }
                VertCurve vcLast = VertCurves.Last();
                // Past the last curve, the grade line from PVI2 to PVI3 of that curve is used.
                return VertLines.Where(x => x.FirstPoint == vcLast.PVI2
                    && x.SecondPoint == vcLast.PVI3).FirstOrDefault().GetElevationOnCurve(chainage);
            }
            // This is reached only when there are no curves and no lines, so an empty profile
            // gives elevation 0.
            return 0;
        }

        /// <summary>
        /// Get the elevation at absolute distance with a direction and possibly offset from centreline
        /// </summary>
        /// <param name="chainage"></param>
        /// <param name="direction"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public double GetElevation(double chainage, RoadOffsetDirection direction, double offset)
        {
            if (offset < 0)
                throw new ArgumentOutOfRangeException("Offset must be positive.");

            double alignmentAltitude = GetElevation(chainage);
            if (RoadOffsets2 == null)
                return alignmentAltitude;

            double left, right;
            double modOffset = offset;
            // Inside the median the elevation is the centreline level. Beyond it, the carriageway,
            // shoulder and verge slopes are added band by band. For example, a 3 m carriageway at
            // −0.025 and a point 4 m out on a 2 m shoulder at −0.04 give −0.075 − 0.04 = −0.115.
            RoadOffsets2.GetMedianWidth(direction, chainage, out left, out right);
            var m = Math.Max(left, right);
            if (modOffset <= m)
            {
                return alignmentAltitude;
            }
            modOffset -= m;
            this.GetTotalCWWidth(chainage, direction, out left, out right);
            var x = Math.Max(left, right);
            var superE = SuperElevations.GetIndexer(direction, SuperEEntries.CarriageWay)[chainage];
            if (modOffset <= (x))
            {
                return alignmentAltitude + modOffset * superE;
            }
            alignmentAltitude += x * superE;
            modOffset -= x;

            RoadOffsets2.GetShoulderWidth(direction, chainage, out left, out right);
            var s = Math.Max(left, right);
            var shulderSuperE = SuperElevations.GetIndexer(direction, SuperEEntries.Shoulder)[chainage];
            if (modOffset <= s)
            {
                return alignmentAltitude + modOffset * shulderSuperE;
            }

            alignmentAltitude += s * shulderSuperE;
            modOffset -= s;

            RoadOffsets2.GetVergeWidth(direction, chainage, out left, out right);
            var v = Math.Max(left, right);
            // The verge slope is either fixed or the shoulder slope less VergeSlope. Points beyond
            // the verge are held at the verge edge level.
            var vergeSuperE = IsSlopeIndependentVerge ? -VergeSlope : (shulderSuperE - VergeSlope);
            if (modOffset <= v)
            {
                return alignmentAltitude + modOffset * vergeSuperE;
            }
            else
            {
                return alignmentAltitude + v * vergeSuperE;
            }
        }

        /// <summary>
        /// Get the elevation of a point. There is a very good chance this method does not return
        /// a defined value if the point location is too far left or right of the centreline.
        /// The width and banking has a bearing on the algorithm. If the elevation cannot be
        /// computed correctly, it returns a very low value.
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        [Obsolete("Use GetElevation(double, RoadOffsetDirection, double)")]
        public double GetElevation(PointD p)
        {
            IList<PointD> result = this.GetGeometry(false).Get2DPoints(1.0);
            PointD p1 = result.MapPointToLineSegment(p);
            double d = this.GetDistance(p1);
            // The chainage is clamped to the road so that an off-road projection still gives a
            // valid elevation.
            d = XMath.Clamp(d, 0, GetLength());
            result.IsPointOnLine(p1, 1e-5, out int index);
            LineD lineD = new LineD(result[index], result[index + 1]);
            var q = lineD.IsPtOnLeftSide(p) ? RoadOffsetDirection.Left : RoadOffsetDirection.Right;
            var offset = p1.Distance(p);
            return GetElevation(d, q, offset);
        }

        /// <summary>
        /// Get a road geometry between two chainage values
        /// This implemetation asuumes the pos parameter is an increasing value
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public IList<PointD> GetPointsOnLine(IList<double> pos)
        {
            // Every chainage gets a zero offset, so the points lie on the centreline. The
            // chainages must be ascending.
            return GetPointsOnLine(pos.Zip(Enumerable.Repeat(0.0, pos.Count)).ToList());
        }

        IList<PointD> GetPointsOnLine(IList<Tuple<double, double>> posWithOffset)
        {
            double lengthPrior = 0;
            double totalLength = 0;
            double tangentLengthOut = 0;
            var result = new List<PointD>();
            // With no curves, every position is taken on the first line only.
            if (HorzCurves.Count == 0 && HorzLines.Count > 0)
            {
                var firstHorzLine = HorzLines[0];
                foreach (var item in posWithOffset)
                {
                    result.Add(firstHorzLine.GetPoint(item.Item1, item.Item2));
                }
                return result;
            }
            else if (HorzCurves.Count > 0)
            {
                // The queue is consumed in order, so the positions must be ascending. Each
                // position is placed on the first tangent or curve whose rounded end reaches it.
                Queue<Tuple<double, double>> posQueueWithOffset = new Queue<Tuple<double, double>>(posWithOffset);
                if (!posQueueWithOffset.Any())
                {
                    return result;
                }
                var currentTuple = posQueueWithOffset.Dequeue();

                if (isClosedLoop())
                {
                    tangentLengthOut = HorzCurves.Last().TangentLengthOut;
                }
                int i = 0;
                foreach (HorzCurve horzCurve in MyHorzCurves)
                {
                    var l = this.HorzLines[i].ToLineD();
                    var p1 = l.Interpolate_Abs(tangentLengthOut);
                    var p2 = l.Interpolate_Abs(l.Length - horzCurve.TangentLengthIn);
                    LineD tangentInSegment = new LineD(p1, p2);
                    totalLength += tangentInSegment.Length;
                    // On tangents the test is strict (<) while on curves it is <=. A position
                    // exactly at a curve start is therefore placed on the curve.
                    while (currentTuple.Item1 < Math.Round(totalLength, ROUNDING))
                    {
                        result.Add(tangentInSegment.PerpendicularPoint_Abs(currentTuple.Item2, currentTuple.Item1 - lengthPrior));
                        if (!posQueueWithOffset.Any()) return result;
                        currentTuple = posQueueWithOffset.Dequeue();
                    }
                    lengthPrior = totalLength;
                    totalLength += horzCurve.Length;
                    while (currentTuple.Item1 <= Math.Round(totalLength, ROUNDING))
                    {
                        result.Add(horzCurve.GetPoint(currentTuple.Item1 - lengthPrior, currentTuple.Item2));
                        if (!posQueueWithOffset.Any()) return result;
                        currentTuple = posQueueWithOffset.Dequeue();
                    }
                    lengthPrior = totalLength;
                    tangentLengthOut = horzCurve.TangentLengthOut;
                    i++;
                }
                var lastHorzLine = this.HorzLines.Last();
                // Every remaining position, including any past the road end, is placed on the last
                // line after the final curve's outgoing tangent.
                while (true)
                {
                    result.Add(lastHorzLine.GetPoint(currentTuple.Item1 - lengthPrior + tangentLengthOut, currentTuple.Item2));
                    if (!posQueueWithOffset.Any()) return result;
                    currentTuple = posQueueWithOffset.Dequeue();
                }
            }
            // This is reached only with no lines at all. One empty point is returned per input, so
            // callers that zip by index keep the same count.
            return Enumerable.Repeat(PointD.Empty, posWithOffset.Count).ToList(); ;
        }

        /// <summary>
        /// Find a point on the AdjustedLine (widened) at param
        /// * ch is absolute chainage
        /// </summary>
        /// <param name="ch"></param>
        /// <returns></returns>
        public PointD GetPointOnAdjustedLine(double ch)
        {
            return GetPointOnAdjustedLine(ch, 0);
        }

        /// <summary>
        /// Find a point on the AdjustedLine (widened) at (ch, offset)
        /// * ch is absolute chainage
        /// * offset is if you wish it to be other than the point of the road
        /// </summary>
        /// <param name="ch"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public PointD GetPointOnAdjustedLine(double ch, double offset)
        {
            var geom = this.GetGeometry(true).ToList();
            if (geom.Count == 1)
            {
                return geom.Single().Point.ToPointD();
            }
            int startIndex = 1;
            // The search starts at 1 and stops at Count−1, so chainages outside the range
            // extrapolate from the first or last segment.
            for (; startIndex < geom.Count - 1; startIndex++) {
                if (geom[startIndex].Chainage > ch)
                {
                    break;
                }
            }
            var before = geom[startIndex - 1];
            var after = geom[startIndex];
            double ratio = (ch - before.Chainage) / (after.Chainage - before.Chainage);

            return new LineD((PointD)before.Point, (PointD)after.Point).GetPerpPoint(offset, ratio);
        }


        internal void getRoadWidthsDist(out IList<double> leftWidth, out IList<double> rightWidth)
        {
            leftWidth = new List<double>();
            rightWidth = new List<double>();
            var roadLength = GetLength();
            foreach (var item in this.RoadOffsets2.GetLeftOffsets())
            {
                if (item.IsTapered)
                {
                    foreach (var value in item)
                    {
                        leftWidth.Add(value.ChainageStart);
                        if (value.UseCubicReverseCurve)
                        {
                            // Cubic reverse tapers are sampled at tenths of their length so that
                            // the curved edge shows in the geometry. For example, a taper from 100
                            // to 150 adds 105, 110 and so on up to 145.
                            var delta = (value.ChainageEnd - value.ChainageStart) / 10;
                            for (int i = 1; i < 10; i++)
                            {
                                leftWidth.Add(value.ChainageStart + delta * i);
                            }
                        }
                        leftWidth.Add(value.ChainageEnd);
                    }
                }
            }
            // The road start and end are always included, which gives each side at least two
            // stations.
            if (!leftWidth.Contains(0))
            {
                leftWidth.Add(0);
            }
            if (!leftWidth.Contains(roadLength))
            {
                leftWidth.Add(roadLength);
            }
            foreach (var item in this.RoadOffsets2.GetRightOffsets())
            {
                if (item.IsTapered)
                {
                    foreach (var value in item)
                    {
                        rightWidth.Add(value.ChainageStart);
                        if (value.UseCubicReverseCurve)
                        {
                            var delta = (value.ChainageEnd - value.ChainageStart) / 10;
                            for (int i = 1; i < 10; i++)
                            {
                                rightWidth.Add(value.ChainageStart + delta * i);
                            }
                        }
                        rightWidth.Add(value.ChainageEnd);
                    }
                }
            }
            if (!rightWidth.Contains(0))
            {
                rightWidth.Add(0);
            }
            if (!rightWidth.Contains(roadLength))
            {
                rightWidth.Add(roadLength);
            }
        }

        /// <summary>
        /// Get the horizontal element (construction line or curve) at a given chainage.
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public IRoadSpec GetPropertiesOnLine(double pos)
        {
            double totalLength = 0;
            if (HorzCurves.Count == 0 && HorzLines.Count > 0)
            {
                return HorzLines[0];
            }
            else if (HorzCurves.Count > 0)
            {
                for (int i = 0; i < HorzCurves.Count; i++)
                {
                    totalLength += HorzLines[i].Length - HorzCurves[i].TangentLengthIn;
                    if (pos <= Math.Round(totalLength, 3))
                    {
                        return HorzLines[i];
                    }
                    totalLength += HorzCurves[i].Length;
                    if (pos <= Math.Round(totalLength, 3))
                    {
                        return HorzCurves[i];
                    }
                    totalLength -= HorzCurves[i].TangentLengthOut;
                }
                totalLength += HorzLines.Last().Length;
                if (pos <= Math.Round(totalLength, 3))
                {
                    return HorzLines.Last();
                }
            }
            return null;
        }

        #region Geometry routines

        public RoadGeometry GetGeometry(bool includeRW)
        {
            // There are two cached centreline variants. The lane geometries use other tags in the
            // same dictionary, so clearing it drops all of them.
            string roadWidthTag = includeRW ? "main1" : "main0";
            lock (_geometryCache)
            {
                if (!_geometryCache.ContainsKey(roadWidthTag))
                {
                    IList<double> distances = this.GetHorzDistances();

                    var allDistances = new HashSet<double>(distances);
                    if (includeRW && this.RoadOffsets2 != null)
                    {
                        this.getRoadWidthsDist(out IList<double> l, out IList<double> r);
                        foreach (var ld in l)
                        {
                            allDistances.Add(Math.Round(ld, RoadString.ROUNDING));
                        }
                        foreach (var rd in r)
                        {
                            allDistances.Add(Math.Round(rd, RoadString.ROUNDING));
                        }
                    }

                    /// If there are chainages defined for SuperE we need to add them to intermediate values
                    if (this.SuperElevations != null)
                    {
                        foreach (var item in this.SuperElevations.GetChainages())
                        {
                            allDistances.Add(item);
                        }
                    }

                    /// Throw in Vertical values as well
                    foreach (VertCurve item in VertCurves)
                    {
                        foreach (var ch in item.GetGeometryChainages(3))
                        {
                            allDistances.Add(item.VPC + ch);
                        }
                    }

                    /// Tack all zero values for any widening that we may have missed
                    foreach (var wd in GetCurveWideningData())
                    {
                        allDistances.Add(wd.Chainage);
                    }

                    // Stations outside 0..length (such as widening stations past the end) are
                    // discarded before sorting.
                    var finalDistances = allDistances.Where(d => d >= 0 && d <= this.GetLength()).ToList();

                    /// Sort by distance
                    finalDistances.Sort();

                    /// some finalDistances may be too close to each other
                    /// in that case we need to remove one of them
                    for (int i = 1; i < finalDistances.Count; i++)
                    {
                        // After sorting, a station closer than 1.0 to the one before it is
                        // removed. The kept station is always the earlier one, which also drops
                        // the exact road end if a station lies within 1 of it.
                        if (finalDistances[i] - finalDistances[i - 1] < 1.0)
                        {
                            finalDistances.RemoveAt(Math.Min(i, finalDistances.Count - 1));
                            i--;
                        }
                    }

                    // These points include the default widening offsets, so the main1 and main0
                    // lines are the adjusted centreline and not the raw alignment.
                    var points = FindPointsOnOffsetString(finalDistances);

                    var resultPoints = new List<GeometryItem>();
                    for (int i = 0; i < finalDistances.Count; i++)
                    {
                        resultPoints.Add(new GeometryItem(
                            finalDistances[i],
                            new Point3D(points[i], this.GetElevation(finalDistances[i]))
                        ));
                    }

                    if (_geometryCache.ContainsKey(roadWidthTag))
                    {
                        _geometryCache[roadWidthTag] = new RoadGeometry(resultPoints);
                    }
                    else
                    {
                        _geometryCache.Add(roadWidthTag, new RoadGeometry(resultPoints));
                    }
                }
                return _geometryCache[roadWidthTag];
            }
        }

        /// <summary>
        /// A utility function which tests if the point in argument
        /// is on the road, disregarding the band offsets.
        /// </summary>
        /// <remarks>For this function to work correctly the geometry cache should be populated;
        /// this may either happen automatically, or through a call to <see cref="GetGeometry(bool)"/>.
        /// </remarks>
        /// <param name="p1">Test point in argument</param>
        /// <returns>Whether the point is on the road.</returns>
        public bool IsPointOnRoad(PointD p1, double defaultWidth)
        {
            return IsPointOnRoad(p1, defaultWidth, out double _, out RoadOffsetDirection _);
        }

        /// <summary>
        /// A utility function which tests if the point in argument
        /// is on the road, disregarding the band offsets.
        /// </summary>
        /// <remarks>For this function to work correctly the geometry cache should be populated;
        /// this may either happen automatically, or through a call to <see cref="GetGeometry(bool)"/>.
        /// </remarks>
        /// <param name="p1">Test point in argument</param>
        /// <param name="side">The closest side of centreline</param>
        /// <param name="chainage">The closest point on centreline</param>
        /// <returns>Whether the point is on the road.</returns>
        public bool IsPointOnRoad(PointD p1, double defaultWidth, out double chainage, out RoadOffsetDirection side)
        {
            var geom = GetGeometry(false);
            chainage = double.NaN;
            side = RoadOffsetDirection.Left;
            foreach (var item in geom.Pairwise())
            {
                LineD l1 = new LineD(item.Item1.Point.ToPointD(), item.Item2.Point.ToPointD());
                var geomRatio = l1.MapPointToLinePos(p1);
                // Only segments whose perpendicular foot falls within the segment are tested.
                // Points past the ends of the road, or in the gap at the outside of a bend, are
                // not matched.
                if (geomRatio < 0) continue;
                if (geomRatio > 1) continue;
                var segmentChainage = item.Item1.Chainage + geomRatio * (item.Item2.Chainage - item.Item1.Chainage);
                side = l1.IsPtOnLeftSide(p1) ? RoadOffsetDirection.Left : RoadOffsetDirection.Right;
                double halfWidth;
                if (RoadOffsets2 != null)
                {
                    // With road widths present, the full width at that chainage on that side is
                    // used. defaultWidth is used only when there are no offsets.
                    RoadOffsets2.GetMaxWidthTotal(side, segmentChainage, out halfWidth);
                }
                else
                {
                    halfWidth = defaultWidth;
                }
                if (Math.Abs(l1.PerpDistToLine(p1)) < halfWidth)
                {
                    chainage = segmentChainage;
                    return true;
                }
            }
            return false;
        }

        private void EachChainagePtverification(IList<double> chainage)
        {
            List<PointD> pt = FindPointsOnOffsetString(chainage);
            EachChainagePtverification(pt, chainage);
        }

        /// <summary>
        /// Get a road geometry between two chainage values, taking into account any
        /// width changes so it can be used for machine guidance control lines at any time.
        /// </summary>
        /// <param name="distance"></param>
        /// <returns></returns>
        List<PointD> FindPointsOnOffsetString(IList<double> distance)
        {
            var offsets = GetWideningOffsets(distance);
            return FindPointsOnString(distance, offsets);
        }

        /// <summary>
        /// Get the road geometry points at the given chainages on the centreline,
        /// without any widening offsets.
        /// </summary>
        /// <param name="distance"></param>
        /// <returns></returns>
        List<PointD> FindPointsOnOrigString(IList<double> distance)
        {
            return FindPointsOnString(distance, new List<double>());
        }

        /// <summary>
        /// Using the column of distances, find the geometry points on the construction lines.
        /// If the offsets are not defined, it will look for the exact points on the road,
        /// otherwise it will project the points back and forth.
        /// </summary>
        /// <param name="distance"></param>
        /// <param name="offsets"></param>
        /// <returns></returns>
        List<PointD> FindPointsOnString(IList<double> distance, IList<double> offsets)
        {
            // An empty offset list means zero offset at every station.
            IList<double> finalOffsets = (offsets.Any()) ? offsets : Enumerable.Repeat(0.0, distance.Count).ToList();

            var offsetsWithDistance = distance.Zip(finalOffsets).ToList();
            var result = this.GetPointsOnLine(offsetsWithDistance);
            return result.ToList();
        }

        /// <summary>
        /// Find the chainages given and see if they are verified with findings using zip
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="chainage"></param>
        private void EachChainagePtverification(IList<PointD> pt, IList<double> chainage)
        {
            IList<LineD> segments;
            JunctionManager.PrepLineSegments(pt,out segments);
            double cumDist = 0;
            for (int i = 0; i < segments.Count; i++)
            {
                double dist =GetDistance(segments[i].StartPoint);
                var r1 = Math.Abs(dist - chainage[i]);
                var r2 = Math.Abs(dist - chainage[i]);
                var c1 = Math.Abs(cumDist - chainage[i]);
                cumDist += segments[i].Length;
            }
        }

        /// <summary>
        /// Compute the total length of a polyline.
        /// </summary>
        /// <param name="ptList"></param>
        /// <returns></returns>
        double ComputeLength(List<PointD> ptList)
        {
            double ttl = 0;
            for (int i = 0; i < ptList.Count - 1; i++)
            {
                ttl += PointD.Distance(ptList[i], ptList[i + 1]);
            }
            return ttl;
        }

        /// <summary>
        /// Get a road geometry between two chainage values
        /// </summary>
        /// <param name="includeRW"></param>
        /// <param name="startOffset"></param>
        /// <param name="endOffset"></param>
        /// <param name="distance"></param>
        /// <returns></returns>
        public IList<PointD> GetGeometryConstrained(bool includeRW, double startOffset, double endOffset,
            out IList<double> distance)
        {
            var allDistances = new HashSet<double>(GetHorzDistances());
            if (includeRW && this.RoadOffsets2 != null)
            {
                getRoadWidthsDist(out IList<double> l, out IList<double> r);
                foreach (var ld in l)
                {
                    allDistances.Add(Math.Round(ld, RoadString.ROUNDING));
                }
                foreach (var rd in r)
                {
                    allDistances.Add(Math.Round(rd, RoadString.ROUNDING));
                }
            }
            if (this.VertPoints.Count > 0)
            {
                foreach (VerticalPoint vp in VertPoints)
                {
                    allDistances.Add(vp.Chainage);
                }
            }
            var finalDistances = allDistances.Where(x => x >= startOffset && x <= endOffset).ToList();
            finalDistances.Sort();

            // Unlike GetGeometry, this removes the earlier of two stations closer than 0.5, so the
            // latest station in each cluster is kept.
            RoadString.cleanupDistances(finalDistances);

            distance = finalDistances;
            IList<PointD> points = this.GetPointsOnLine(finalDistances);

            return points;
        }

        public void GetTotalCWWidth(double chainage, RoadOffsetDirection dir, out double wBefore, out double wAfter)
        {
            this.RoadOffsets2.GetCarriagewayWidth(dir, chainage, out wBefore, out wAfter);
            // Widening is applied relative to the outermost carriageway on that side. The absolute
            // difference from the default widening is added to both the start and end widths.
            var cw = RoadOffsets2.GetOffsets(dir).LastOrDefault(o => o is CarriageWay2);
            if (cw == null) return;
            double total = this.GetWideningOffsets(new List<double> { chainage }, cw, dir).Single();
            double total0 = this.GetWideningOffsets(new List<double> { chainage }).Single();
            wBefore = wBefore + Math.Abs(total - total0);
            wAfter = wAfter + Math.Abs(total - total0);
        }

        IList<double> GetWideningOffsets(IList<double> chainages)
        {
            // A Median2 gives a lane multiplier of 0, which is the default widening line used as
            // the adjusted centreline.
            return GetWideningOffsets(chainages, new Median2(), RoadOffsetDirection.Right);
        }

        /// <summary>
        /// Compute the curve widening offsets at the given chainages for a road width band.
        /// </summary>
        /// <param name="chainages"></param>
        /// <param name="roadOffset"></param>
        /// <param name="dir"></param>
        /// <returns></returns>
        IList<double> GetWideningOffsets(IList<double> chainages, RoadOffsetBaseEx roadOffset, RoadOffsetDirection dir)
        {
            List<double> result = new List<double>();
            if (this.RoadOffsets2 == null)
            {
                return Enumerable.Repeat(0.0, chainages.Count).ToList();
            }
            List<RoadOffsetBaseEx> leftOffsets = this.RoadOffsets2.GetLeftOffsets().Where(o => o is CarriageWay2).ToList();
            List<RoadOffsetBaseEx> rightOffsets = this.RoadOffsets2.GetRightOffsets().Where(o => o is CarriageWay2).ToList();
            // The total lane count is the denominator for the share of widening each band gets.
            double laneCount = leftOffsets.Count + rightOffsets.Count;
            if (laneCount == 0)
            {
                return Enumerable.Repeat(0.0, chainages.Count).ToList();
            }
            /// The scaling factor should be relative to the left-turning or right-turning.
            /// rather than applying full widening in both directions.
            int effLaneMult;
            if (roadOffset is Median2)
            {
                effLaneMult = 0;
            }
            else if (roadOffset is CarriageWay2)
            {
                if (dir == RoadOffsetDirection.Left)
                {
                    // Left bands take negative multipliers by position: the first left carriageway
                    // is −1, the second −2, and so on. A band not in the list gives IndexOf −1 and
                    // a multiplier of 0.
                    effLaneMult = -(leftOffsets.IndexOf(roadOffset) + 1);
                }
                else
                {
                    /// dir == RoadOffsetDirection.Right
                    effLaneMult = (rightOffsets.IndexOf(roadOffset) + 1);
                }
            }
            else
            {
                if (dir == RoadOffsetDirection.Left)
                {
                    effLaneMult = -leftOffsets.Count;
                }
                else
                {
                    /// dir == RoadOffsetDirection.Right
                    effLaneMult = rightOffsets.Count;
                }
            }
            
            var widening = new List<WideningData>(GetCurveWideningData());
            for (int i = 0; i < chainages.Count; i++)
            {
                var ch = chainages[i];
                double targetOffset = 0;
                if (widening.Count > 1)
                {
                    // The widening stations must be ascending, and the chainages are expected to
                    // be ascending too. Stations already passed are dropped so that each chainage
                    // is interpolated between the two bracketing stations.
                    while (widening.Count > 2 && ch > widening[1].Chainage)
                    {
                        widening.RemoveAt(0);
                    }
                    double ratio = (ch - widening[0].Chainage) / (widening[1].Chainage - widening[0].Chainage);
                    var val = (1.0 - ratio) * widening[0].Widening + ratio * widening[1].Widening;

                    double mul;
                    // Unless both stations are spiral and BothSides is chosen, widening goes to
                    // the inside only. For example, with 1 lane each side on a right turn, a right
                    // band gets (1+1)/2 = 1 and a left band gets (−1+1)/2 = 0.
                    if (!widening[0].IsSpiral || !widening[1].IsSpiral
                        || this.SpiralWideningType == SpiralCurveWidening.InsideOnly)
                    {
                        /// Note: sign of leftOffsets.Count is reversed because left side has negative values
                        mul = (effLaneMult + leftOffsets.Count) / laneCount;
                        if (widening[0].IsLeftTurning)
                        {
                            mul = (effLaneMult - rightOffsets.Count) / laneCount;
                        }
                    }
                    else
                    {
                        /// spiral from horizontal curve to horizontal curve; full widening on either side
                        mul = effLaneMult / laneCount;
                    }

                    targetOffset = val * mul;
                }
                result.Add(targetOffset);
            }

            return result;
        }

        public List<WideningData> GetCurveWideningData()
        {
            // Try cache...
            if (_wideningDataCache == null)
            {
                List<WideningData> data = new List<WideningData>();
                // The table begins with zero widening at chainage 0 and ends with zero at the road
                // length. Each curve adds four stations: ramp-up start, full, full, ramp-down end.
                data.Add(new WideningData(0, 0));
                double totalLength = 0;
                foreach (HorzCurve hc in MyHorzCurves)
                {
                    double se = Math.Max(hc.SuperElevation.LeftSuperE, hc.SuperElevation.RightSuperE);
                    bool ctlSpiral = (hc.SpiralIn.Length > 0) || (hc.SpiralOut.Length > 0);
                    totalLength += hc.LineIn.Length
                        - hc.TangentLengthIn;
                    if (hc.SpiralIn.Length > 0)
                    {
                        data.Add(new WideningData(totalLength, 0, hc.IsLeftTurning, ctlSpiral));
                        totalLength += hc.SpiralIn.Length;
                        data.Add(new WideningData(totalLength, hc.ActualCurveWidening, hc.IsLeftTurning, ctlSpiral));
                    }
                    else
                    {
                        double dL =
                            hc.ComputeTransitionLength(hc.LineIn.CrossfallRateLeft - hc.SuperElevation.LeftSuperE);
                        double dR =
                            hc.ComputeTransitionLength(hc.LineIn.CrossfallRateRight - hc.SuperElevation.RightSuperE);
                        double len = Math.Max(dL, dR);

                        // Without spirals, the widening ramps are placed around the tangent points
                        // from the transition lengths. Each ramp is capped at half the arc, so the
                        // two ramps never cross.
                        double tLen = hc.ComputeTransitionLength(se) * (1 - RoadString.RunoffLengthRatio / 100);
                        tLen = Math.Min(tLen, hc.ArcLength / 2);

                        double lenSave = totalLength;
                        totalLength -= len;
                        totalLength += tLen;
                        data.Add(new WideningData(totalLength, 0, hc.IsLeftTurning, ctlSpiral));
                        totalLength += len;
                        data.Add(new WideningData(totalLength, hc.ActualCurveWidening, hc.IsLeftTurning, ctlSpiral));
                        // The running chainage goes back to the tangent point so that only the
                        // curve's own lengths are added.
                        totalLength = lenSave;
                    }
                    totalLength += hc.ArcLength;
                    if (hc.SpiralOut.Length > 0)
                    {
                        data.Add(new WideningData(totalLength, hc.ActualCurveWidening, hc.IsLeftTurning, ctlSpiral));
                        totalLength += hc.SpiralOut.Length;
                        data.Add(new WideningData(totalLength, 0, hc.IsLeftTurning, ctlSpiral));
                    }
                    else
                    {
                        double dL =
                            hc.ComputeTransitionLength(hc.LineOut.CrossfallRateLeft - hc.SuperElevation.LeftSuperE);
                        double dR =
                            hc.ComputeTransitionLength(hc.LineOut.CrossfallRateRight - hc.SuperElevation.RightSuperE);
                        double len = Math.Max(dL, dR);

                        double tLen = hc.ComputeTransitionLength(se) * (1 - RoadString.RunoffLengthRatio / 100);
                        tLen = Math.Min(tLen, hc.ArcLength / 2);

                        double lenSave = totalLength;
                        totalLength -= tLen;
                        data.Add(new WideningData(totalLength, hc.ActualCurveWidening, hc.IsLeftTurning, ctlSpiral));
                        totalLength += len;
                        data.Add(new WideningData(totalLength, 0, hc.IsLeftTurning, ctlSpiral));
                        totalLength = lenSave;
                    }
                    totalLength -= hc.TangentLengthOut;
                    if (!hc.ApplyCurveWidening)
                    {
                        // The four stations added for this curve are removed when widening is off,
                        // which keeps the table aligned with the curves that apply it.
                        for (int i = 0; i < 4; i++)
                        {
                            data.RemoveAt(data.Count - 1);
                        }
                    }
                }
                /// Terminate at the end of the road geometry
                /// * store into cache
                data.Add(new WideningData(this.Length, 0));
                _wideningDataCache = data;
            }
            return _wideningDataCache;
        }

        public class WideningData
        {
            public readonly double Chainage;
            public readonly double Widening;
            public readonly bool IsLeftTurning;
            public readonly bool IsSpiral;

            public WideningData(double ch, double val)
            {
                this.Chainage = ch;
                this.Widening = val;
            }

            public WideningData(double ch, double val, bool isLeftTurning, bool isSpiral) : this(ch, val)
            {
                this.IsLeftTurning = isLeftTurning;
                this.IsSpiral = isSpiral;
            }
        }

        /// <summary>
        /// Get the road geometry for an external lane, which width is determined by the lane.
        /// The lane determines which lane is being wided by which amount.
        /// </summary>
        /// <param name="dir">Whether left semicarriageway or right semicarriageway.</param>
        /// <param name="lane">Which lane to compute for. The total width of this lane determines the geometry.</param>
        /// <returns></returns>
        public RoadGeometry GetCWGeometry(RoadOffsetDirection dir, RoadOffsetBaseEx lane)
        {
            double dirMultiplier = dir == RoadOffsetDirection.Left ? -1 : 1;
            // The cache key combines the lane ID with a sign, so one lane has separate left and
            // right geometries.
            string tag = lane.ID.ToString() + dirMultiplier.ToString();
            lock (_geometryCache)
            {
                if (!_geometryCache.ContainsKey(tag))
                {
                    var distance = this.GetGeometry(true).Chainages;
                    List<PointD> ptList = FindPointsOnOrigString(distance);

                    var baseWideningOffset = this.GetWideningOffsets(distance);
                    var wideningOffsets = this.GetWideningOffsets(distance, lane, dir);
                    double innerMargin(int i) => (wideningOffsets[i] - baseWideningOffset[i]) * (dir == RoadOffsetDirection.Left ? -1 : 1);

                    var linesToMake = new List<LineD>();
                    var geometryChainages = new List<double>();
                    /// Out of all chainages we will eventually make, this collection names at these chainages
                    /// the margins.
                    var chainageMargins = new List<double>();
                    PointD? cachedPoint = null;
                    /// Go point by point and compute the correct things at lines
                    for (int index = 0; index < ptList.Count - 1; ++index)
                    {
                        int next = 1;
                        double w1, w2, nw1, nw2;
                        if (this.RoadOffsets2 == null)
                        {
                            w1 = w2 = nw1 = nw2 = 0;
                        }
                        else
                        {
                            var roadOffsets = RoadOffsets2;
                            roadOffsets.GetLaneTotalWidth(dir, lane, distance[index], out w1, out w2);
                            // Stations less than 0.1 apart are merged into a single segment,
                            // taking the width from the last of them.
                            while (index + next < distance.Count && (distance[index + next] - distance[index]) < 0.1)
                            {
                                roadOffsets.GetLaneTotalWidth(dir, lane, distance[index + next], out nw1, out nw2);
                                next++;
                            }
                            if (index + next == distance.Count) break; /// Should never happen!!!
                            roadOffsets.GetLaneTotalWidth(dir, lane, distance[index + next], out nw1, out nw2);
                        }
                        LineD l1 = new LineD(ptList[index], ptList[index + next]);
                        /// Left width is always greater or equal to right width
                        /// if the width becomes different, we will chop off a line sooner
                        if (w1 != w2)
                        {
                            /// Reuse cache or not
                            PointD start;
                            if (cachedPoint.HasValue)
                                start = cachedPoint.Value;
                            else
                                start = l1.PerpendicularPoint(w1 * dirMultiplier + wideningOffsets[index], 0);

                            var taperEnd = l1.PerpendicularPoint(w2 * dirMultiplier + wideningOffsets[index + 1], 0);
                            linesToMake.Add(new LineD(start, taperEnd));
                            geometryChainages.Add(distance[index]);
                            chainageMargins.Add(w1 + innerMargin(index));
                            cachedPoint = taperEnd;
                        }
                        /// Reuse cache or not
                        if (cachedPoint.HasValue)
                            ptList[index] = cachedPoint.Value;
                        else
                            ptList[index] = l1.PerpendicularPoint(w2 * dirMultiplier + wideningOffsets[index], 0);

                        /// Replace the last point
                        var last = l1.PerpendicularPoint(nw2 * dirMultiplier + wideningOffsets[index + next], 1);
                        var p1 = ptList[index];
                        var p2 = last;
                        var added = new LineD(p1, p2);
                        var store = true;

                        var loops = 3.1415926535898;
                        if (linesToMake.Count > 0)
                        {
                            var last2Line = linesToMake.Last();
                            last2Line = last2Line.Reverse();
                            loops = last2Line.AngleR(added);
                        }
                        // When the turn from the previous line is under 90 degrees and the width
                        // does not step, this segment is merged into the previous one.
                        // Near-collinear offset pieces become a single line.
                        if (w1 == w2 && Math.Abs(loops) < 1.5707963267948)
                        {
                            /// Previous start to the current end point
                            var last2Line = linesToMake.Last();
                            var start = last2Line.StartPoint;
                            linesToMake.Remove(linesToMake.Last());
                            linesToMake.Add(new LineD(start, p2));
                            /// merge them? dont do any addition action
                            store = false;
                        }
                        if (store)
                        {
                            linesToMake.Add(new LineD(p1, p2));
                            geometryChainages.Add(distance[index]);
                            chainageMargins.Add(w2 + innerMargin(index));
                        }
                        cachedPoint = last;
                        /// If we have encountered a double width alignment
                        /// we might have increment i by one; count so we skip
                        index += next - 1;
                    }
                    geometryChainages.Add(distance.Last());
                    double w3 = 0, nw3;
                    if (RoadOffsets2 != null)
                    {
                        this.RoadOffsets2.GetLaneTotalWidth(dir, lane, distance.Last(), out w3, out nw3);
                    }
                    // The margin is the lane width plus this lane's extra widening. It drives the
                    // crossfall elevation in GetElevation.
                    chainageMargins.Add(w3 + innerMargin(distance.Count - 1));

                    var transformed = ComputeIntersectionPoints(linesToMake);
                    var result = new List<GeometryItem>();
                    for (int i = 0; i < transformed.Count; i++)
                    {
                        if (i > 1)
                        {
                            LineD li = new LineD(transformed[i - 1], transformed[i - 2]);
                            LineD li1 = new LineD(transformed[i - 1], transformed[i]);
                            // A vertex where the polyline turns back on itself, meaning an angle
                            // outside 90 to 270 degrees, is dropped. Its chainage and margin are
                            // dropped too, so the three lists stay index-aligned.
                            if (!XMath.IsWithinRange(li.AngleR(li1), Math.PI / 2, 3 * Math.PI / 2))
                            {
                                transformed.RemoveAt(i);
                                geometryChainages.RemoveAt(i);
                                chainageMargins.RemoveAt(i);
                                i--;
                                continue;
                            }
                        }
                        result.Add(new GeometryItem(geometryChainages[i],
                            new Point3D(transformed[i], GetElevation(geometryChainages[i], dir, chainageMargins[i]))));
                    }
                    if (_geometryCache.ContainsKey(tag))
                    {
                        _geometryCache[tag] = new RoadGeometry(result);
                    }
                    else
                    {
                        _geometryCache.Add(tag, new RoadGeometry(result));
                    }
                }
                return _geometryCache[tag];
            }
        }

        /// <summary>
        /// Basically an external constrained geom of <see cref="GetCWGeometry(RoadOffsetDirection, RoadOffsetBaseEx)"/>
        /// for road width computation
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="lane"></param>
        /// <param name="startOffset"></param>
        /// <param name="endOffset"></param>
        /// <param name="distance"></param>
        /// <returns></returns>
        public IList<PointD> GetCWGeometryConstrained(RoadOffsetDirection dir, RoadOffsetBaseEx lane,
            double startOffset, double endOffset,
            out IList<double> distance)
        {
            double dirMultiplier = dir == RoadOffsetDirection.Left ? -1 : 1;

            IList<double> chainages;
            IList<PointD> points = GetGeometryConstrained(true, startOffset, endOffset, out chainages);
            distance = chainages;

            IList<LineD> finalLines = new List<LineD>();

            double sw1, sw2;
            RoadOffsets2.GetLaneTotalWidth(dir, lane, startOffset, out sw1, out sw2);
            double ew1, ew2;
            RoadOffsets2.GetLaneTotalWidth(dir, lane, endOffset, out ew1, out ew2);

            double width1 = Math.Min(sw1, sw2);
            double width2 = Math.Min(ew1, ew2);
            if (width1 != width2)
            {
                // When the lane width differs at the two ends, the narrower width is used along
                // the whole span.
                width1 = width2 = Math.Min(width1, width2);
            }
            double w = -1;
            PointD? cachedPoint = null;
            for (int i = 0; i < points.Count - 1; i++)
            {
                LineD l1 = new LineD(points[i], points[i + 1]);
                var targetOffset = XMath.LinearInterpolate(
                    startOffset, endOffset,
                    value1: width1, value2: width2, dis: chainages[i]);
                // Each segment starts at the width where the previous segment ended, so that
                // segments meet without a step.
                if (w != -1)
                {
                    targetOffset = w;
                }
                var targetOffset2 = XMath.LinearInterpolate(
                    startOffset, endOffset,
                    value1: width1, value2: width2, dis: chainages[i + 1]);
                w = targetOffset2;
                var result = l1.PerpendicularPoint(targetOffset * dirMultiplier, 0);
                if (cachedPoint.HasValue)
                    result = cachedPoint.Value;
                var last = l1.PerpendicularPoint(targetOffset2 * dirMultiplier, 1);
                finalLines.Add(new LineD(result, last));
                cachedPoint = last;
            }
            return ComputeIntersectionPoints(finalLines);
        }

        /// <summary>
        /// Compute only the intersection points between given single double width geometry lines
        /// </summary>
        /// <param name="lineList"></param>
        /// <returns></returns>
        IList<PointD> ComputeIntersectionPoints(IList<LineD> lineList)
        {
            if (lineList.Count == 0)
            {
                return new List<PointD>();
            }
            var result = new List<PointD>();
            // For a closed road the first and last points are both set to where the last and first
            // lines meet, which closes the ring.
            if (IsClosed)
            {
                var l = lineList.Last();
                var l2 = lineList.First();
                PointD pt = default(PointD);
                if (l.IntersectAny(l2, out pt))
                {
                    result.Add(pt);
                }
                else
                {
                    result.Add(l2.StartPoint);
                }
            }
            else
            {
                result.Add(lineList[0].StartPoint);
            }
            for (int i = 0; i < lineList.Count - 1; i++)
            {
                var l = lineList[i];
                var l2 = lineList[i + 1];
                PointD pt = default(PointD);
                // Parallel neighbours have no intersection, so the shared end point is used.
                if (l.IsLineParallel(l2))
                {
                    result.Add(l.EndPoint);
                }
                else if (l.Intersection(IntersectionType.Anywhere, l2, out pt))
                {
                    result.Add(pt);
                }
                else
                {
                    result.Add(l.EndPoint);
                }
            }
            if (IsClosed)
            {
                var l = lineList.Last();
                var l2 = lineList.First();
                PointD pt = default(PointD);
                if (l.IntersectAny(l2, out pt))
                {
                    result.Add(pt);
                }
                else
                {
                    result.Add(l2.StartPoint);
                }
            }
            else
            {
                result.Add(lineList.Last().EndPoint);
            }
            return result;
        }

        public IList<double> GetHorzDistances()
        {
            return GetHorzDistances(true);
        }

        public IList<double> GetHorzDistances(bool includeCurveSegments)
        {
            lock(_rawDistances)
            { 
                if (!_rawDistances.ContainsKey(includeCurveSegments))
                {
                    var result = new List<double>();
                    // The list is stored in the cache before it is filled, and callers get a copy,
                    // so changing the result does not change the cache.
                    _rawDistances.Add(includeCurveSegments, result);

                    result.Add(0);
                    if (HorzCurves.Count == 0)
                    {
                        if (HorzLines.Count > 0)
                        {
                            result.Add(Math.Round(HorzLines[0].Length, ROUNDING));
                        }
                    }
                    else
                    {
                        double lineLengths = 0;
                        double tangentLengthOut = 0;
                        bool isLoop = isClosedLoop();
                        if (isLoop)
                        {
                            tangentLengthOut = HorzCurves.Last().TangentLengthOut;
                        }
                        foreach (HorzCurve item in this.MyHorzCurves)
                        {
                            // Each curve's chainages are shifted by the straight run before it,
                            // which is the line length less this curve's tangent-in and the
                            // previous curve's tangent-out.
                            lineLengths += item.GetLineIn().Length - item.TangentLengthIn - tangentLengthOut;
                            result.AddRange(item.GetGeometryChainages(RoadString.ROUNDING, includeCurveSegments).Select(ch => lineLengths + ch));
                            lineLengths += item.Length;

                            tangentLengthOut = item.TangentLengthOut;
                        }
                        // A loop has no trailing straight, so its end chainage is not added.
                        if (!isLoop)
                        {
                            lineLengths += HorzCurves.Last().GetLineOut().Length - tangentLengthOut;
                            result.Add(Math.Round(lineLengths, RoadString.ROUNDING));
                        }
                    }
                }
                return new List<double>(_rawDistances[includeCurveSegments]);
            }
        }

        private static void cleanupDistances(IList<double> distances)
        {
            /// Throw out any points that are only 50cm apart
            int i = 0;
            // Removing the earlier point keeps the index on the next pair. The last point is never
            // removed.
            while (i < distances.Count - 1)
            {
                if (distances[i + 1] - distances[i] < .5)
                {
                    distances.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }

        #endregion

        #endregion

        #region Text based serialization

        public override string ToString()
        {
            return this.Mark;
        }

        #endregion

        #region Binary Serialization using BinaryReader and BinaryWriter

        public void Deserialize(BinaryReader reader)
        {
            // The first Int32 is the file version. Versions 12, 11 and 10 each read their own
            // leading fields and then chain down to the older reader, so the field order here must
            // match Serialize exactly. An unknown version returns at once with the rest of the
            // stream unread.
            int fileVersion = reader.ReadInt32();
            switch (fileVersion)
            {
                case 9:
                    Deserialize9(reader);
                    break;
                case 10:
                    Deserialize10(reader);
                    break;
                case 11:
                    Deserialize11(reader);
                    break;
                case 12:
                    Deserialize12(reader);
                    break;
                default:
                    return;
            }
        }

        private void Deserialize12(BinaryReader reader)
        {
            // Version 12 puts ShoulderCrossSlope and ChainageOffset first and DesignVehicle and
            // SpiralWideningType last, after the whole version-11 block. That is the same order
            // Serialize writes them in.
            this.ShoulderCrossSlope = reader.ReadDouble();
            this.ChainageOffset = reader.ReadInt32();
            Deserialize11(reader);

            // These two enums are read only after everything from Deserialize11 down, because
            // Serialize writes them as the final two Int32 values.
            this.DesignVehicle = (CurveWideningData.VehicleType)reader.ReadInt32();
            this.SpiralWideningType = (SpiralCurveWidening)reader.ReadInt32();
        }

        private void Deserialize11(BinaryReader reader)
        {
            // GeneralizedWidth comes before the Mark field for versions 11 and 12, which matches
            // the write order in Serialize.
            this.GeneralizedWidth = reader.ReadDouble();
            Deserialize10(reader);
        }

        private void Deserialize10(BinaryReader reader)
        {
            this.Mark = reader.ReadString();
            Deserialize9(reader);
        }

        private void Deserialize9(BinaryReader reader)
        {
            this.ID = reader.ReadInt32();

            // Every collection is written as a count followed by its items. A count of -1 means
            // the collection was null when saved, and then the current value here is left
            // unchanged.
            int count = reader.ReadInt32();
            if (count > -1)
            {
                this._stations = new List<PointD>();
                for (int i = 0; i < count; i++)
                {
                    PointD pd = new PointD();
                    pd.Deserialize(reader);
                    this._stations.Add(pd);
                }
            }
            count = reader.ReadInt32();
            if (count > -1)
            {
                this._vpoints = new List<PointD>();
                for (int i = 0; i < count; i++)
                {
                    PointD pt = new PointD();
                    pt.Deserialize(reader);
                    this._vpoints.Add(pt);
                }
            }
            this.GndValueInterval = reader.ReadInt32();
            count = reader.ReadInt32();
            if (count > -1)
            {
                this.GndValues = new List<double>();
                for (int i = 0; i < count; i++)
                {
                    var d = reader.ReadDouble();
                    this.GndValues.Add(d);
                }
            }
            count = reader.ReadInt32();
            if (count > -1)
            {
                this.HorzIPPoints.Clear();
                for (int i = 0; i < count; i++)
                {
                    IPPoint vp = new IPPoint();
                    vp.Deserialize(reader);
                    this.HorzIPPoints.Add(vp);
                }
            }
            count = reader.ReadInt32();
            if (count > -1)
            {
                this.HorzLines.Clear();
                for (int i = 0; i < count; i++)
                {
                    // The lines are deserialized with their own copies of the IP points. Each
                    // endpoint is then re-pointed by Mark to the instance already in HorzIPPoints,
                    // so that reference comparisons such as MatchHzLine and isClosedLoop work. If
                    // no Mark matches, the deserialized copy is kept.
                    ConstructionLine line = new ConstructionLine(this.RoadProject);
                    line.Deserialize(reader);
                    // IP point Marks are expected to be unique, since FirstOrDefault takes the
                    // first match.
                    var ip = HorzIPPoints.FirstOrDefault(p => p.Mark == line.FirstPoint.Mark);
                    if (ip != null)
                    {
                        line.FirstPoint = ip;
                    }
                    var ip2 = HorzIPPoints.FirstOrDefault(p => p.Mark == line.SecondPoint.Mark);
                    if (ip2 != null)
                    {
                        line.SecondPoint = ip2;
                    }
                    this.HorzLines.Add(line);
                }
            }
            count = reader.ReadInt32();
            if (count > -1)
            {
                this.HorzCurves.Clear();
                for (int i = 0; i < count; i++)
                {
                    var curve = new HorzCurve(this, this.RoadProject);
                    curve.Deserialize(reader);
                    // SingleOrDefault throws if two construction lines share a Mark, so line Marks
                    // must be unique within a road.
                    var hl = this.HorzLines.SingleOrDefault(l => l.Mark == curve.LineIn.Mark);
                    if (hl != null)
                    {
                        curve.LineIn = hl;
                    }
                    var hl2 = this.HorzLines.SingleOrDefault(l => l.Mark == curve.LineOut.Mark);
                    if (hl2 != null)
                    {
                        curve.LineOut = hl2;
                    }
                    this.HorzCurves.Add(curve);
                }
            }
            count = reader.ReadInt32();
            if (count > -1)
            {
                // RoadOffsets2 is created only when the stored count is not -1. The setter
                // subscribes OnOffsetsChanged to the new instance.
                if (RoadOffsets2 == null)
                {
                    RoadOffsets2 = new RoadOffsetsEx();
                }
                RoadOffsets2.Deserialize(reader);
            }
            count = reader.ReadInt32();
            if (count > -1)
            {
                this.VertPoints.Clear();
                for (int i = 0; i < count; i++)
                {
                    VerticalPoint vert = new VerticalPoint();
                    vert.Deserialize(reader);
                    this.VertPoints.Add(vert);
                }
            }
            count = reader.ReadInt32();
            if (count > -1)
            {
                VertLines.Clear();
                for (int i = 0; i < count; i++)
                {
                    ElevationLine line = new ElevationLine();
                    // Vertical lines and curves refer to VertPoints by index, so VertPoints must
                    // be read in full before them. A stored index of -1 (a point not found at save
                    // time) throws here.
                    line.FirstPoint = this.VertPoints[reader.ReadInt32()];
                    line.SecondPoint = this.VertPoints[reader.ReadInt32()];
                    VertLines.Add(line);
                }
            }
            count = reader.ReadInt32();
            if (count > -1)
            {
                VertCurves.Clear();
                for (int i = 0; i < count; i++)
                {
                    VertCurve curve = new VertCurve(this.RoadProject);
                    curve.PVI1 = this.VertPoints[reader.ReadInt32()];
                    curve.PVI2 = this.VertPoints[reader.ReadInt32()];
                    curve.PVI3 = this.VertPoints[reader.ReadInt32()];
                    curve.VCL = reader.ReadDouble();
                    curve.K = reader.ReadDouble();
                    curve.DesignSpeed = reader.ReadInt32();
                    curve.Radius = reader.ReadDouble();
                    // This Int32 is not used. It matches the constant 0 that Serialize writes for
                    // each curve.
                    reader.ReadInt32();
                    this.VertCurves.Add(curve);
                }
            }
            this.vertDataVerified = reader.ReadBoolean();
            count = reader.ReadInt32();
            if (count > -1)
            {
                this.SuperElevations.Deserialize(reader);
            }
            this.VMaxGradient = reader.ReadDouble();
            count = reader.ReadInt32();
            if (count > -1)
            {
                this._crossSections.Clear();
                for (int i = 0; i < count; i++)
                {
                    CrossSectionUser csu = new CrossSectionUser();
                    csu.Deserialize(reader);
                    this._crossSections.Add(csu);
                }
            }
            // The analysis-state flags are stored as an Int32 array. Serialize writes a single
            // Int32 holding the 32 bits that back the 5-bit array. Reading it back produces a
            // BitArray of 32 * arrayLength bits, and the AnalysedStates indices still map to the
            // same bits.
            var arrayLength = reader.ReadInt32();

            int[] result = new int[arrayLength];

            for (int i = 0; i < arrayLength; i++)
            {
                result[i] = reader.ReadInt32();
            }
            this.ba = new BitArray(result);
        }

        public void Serialize(BinaryWriter writer)
        {
            /// Increment file version if needed
            int fileVersion = 12;
            // A change to the field order needs a new version number, plus a matching DeserializeN
            // that chains to the older readers.
            writer.Write(fileVersion);

            writer.Write(this.ShoulderCrossSlope);
            writer.Write(this.ChainageOffset);
            writer.Write(this.GeneralizedWidth);
            writer.Write(this.Mark);
            writer.Write(this.ID);
            // _stations and _vpoints are cached results, yet they are persisted too. After a load,
            // GetGeometryVert returns the stored _vpoints without recomputing them.
            writer.Write(_stations == null ? -1 : _stations.Count);
            if (_stations != null)
                foreach (PointD pd in _stations)
                {
                    pd.Serialize(writer);
                }
            writer.Write(_vpoints == null ? -1 : _vpoints.Count);
            if (_vpoints != null)
                foreach (PointD pd in _vpoints)
                {
                    pd.Serialize(writer);
                }
            writer.Write(GndValueInterval);
            writer.Write(GndValues == null ? -1 : GndValues.Count);
            if (GndValues != null)
                foreach (double d in GndValues)
                {
                    writer.Write(d);
                }
            writer.Write(HorzIPPoints == null ? -1 : HorzIPPoints.Count);
            if (HorzIPPoints != null)
                foreach (IPPoint pd in this.HorzIPPoints)
                {
                    pd.Serialize(writer);
                }
            writer.Write(HorzLines == null ? -1 : HorzLines.Count);
            if (HorzLines != null)
                foreach (ConstructionLine pd in HorzLines)
                {
                    pd.Serialize(writer);
                }
            writer.Write(HorzCurves == null ? -1 : HorzCurves.Count);
            if (HorzCurves != null)
                foreach (HorzCurve pd in this.MyHorzCurves)
                {
                    pd.Serialize(writer);
                }
            // The count written here is only checked against -1 when reading. RoadOffsetsEx reads
            // its own content.
            writer.Write(RoadOffsets2 == null ? -1 : RoadOffsets2.Count);
            if (RoadOffsets2 != null)
            {
                RoadOffsets2.Serialize(writer);
            }
            writer.Write(VertPoints == null ? -1 : VertPoints.Count);
            if (VertPoints != null)
                foreach (VerticalPoint point in this.VertPoints)
                {
                    point.Serialize(writer);
                }
            writer.Write(VertLines == null ? -1 : VertLines.Count);
            if (VertLines != null)
                foreach (ElevationLine pd in this.VertLines)
                {
                    // IndexOf returns -1 for a point that is not in VertPoints, and indexing with
                    // that throws on load. Every line and curve point must therefore belong to
                    // VertPoints.
                    writer.Write(this.VertPoints.IndexOf(pd.FirstPoint));
                    writer.Write(this.VertPoints.IndexOf(pd.SecondPoint));
                }
            writer.Write(VertCurves == null ? -1 : VertCurves.Count);
            if (VertCurves != null)
                foreach (VertCurve pd in VertCurves)
                {
                    writer.Write(this.VertPoints.IndexOf(pd.PVI1));
                    writer.Write(this.VertPoints.IndexOf(pd.PVI2));
                    writer.Write(this.VertPoints.IndexOf(pd.PVI3));
                    writer.Write(pd.VCL);
                    writer.Write(pd.K);
                    writer.Write(pd.DesignSpeed);
                    writer.Write(pd.Radius);
                    writer.Write(0);
                }

            writer.Write(this.vertDataVerified);
            writer.Write(SuperElevations == null ? -1 : SuperElevations.Count);
            if (SuperElevations != null)
                SuperElevations.Serialize(writer);
            writer.Write(VMaxGradient);

            // The cross sections are always written with a real count, never -1, so a load always
            // replaces the current list.
            writer.Write(this._crossSections.Count);
            foreach (var csu in _crossSections)
            {
                csu.Serialize(writer);
            }

            // Five flags fit in one Int32. CopyTo needs the array to have room for ba.Length bits,
            // and an array of one Int32 holds up to 32.
            int[] arr = new int[1];
            this.ba.CopyTo(arr, 0);
            writer.Write(arr.Length);
            foreach (int num in arr)
            {
                writer.Write(num);
            }
            // These two fields are written after the flag array, and Deserialize12 reads them
            // last.
            writer.Write((int)DesignVehicle);
            writer.Write((int)SpiralWideningType);
        }

        #endregion

        public void CopyFrom(RoadString source)
        {
            Copy.CopyObject(source, this);
        }

        public void CopyTo(RoadString target)
        {
            Copy.CopyObject(this, target);
        }

        private readonly object vtlock = new object();
        List<PointD> _stations;
        List<PointD> _vpoints;
        string _mark;
        public bool vertDataVerified;
        List<WideningData> _wideningDataCache;

        IDictionary<bool, IList<double>> _rawDistances = new Dictionary<bool, IList<double>>();
        IDictionary<string, RoadGeometry> _geometryCache = new Dictionary<string, RoadGeometry>();
    }
}
