/*
 * Models a polygonal platform as a counter-clockwise 2D outline, a parallel list of corner
 * elevations (zs), one edge per corner carrying slope settings, and optional labeled corners that
 * define the surface used for height interpolation. Editing methods keep outline, zs, edges and
 * label indices aligned at the same index, then raise notifications. PropertyChanged also drives
 * an internal handler: "Shape" runs a refresh that clears the cached points, rechecks the plane
 * and raises "Points", which in turn invalidates the label-by-edge cache. Edge and display changes
 * are forwarded only as PlatformPropertyChanged. A versioned binary format is written and read in
 * one fixed field order, with an older reader for earlier versions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Extension;
using Point3D = DALSARIO.Geometry.Point3D;

namespace DALSARIO.EW3D.Data.Entities
{
    public class Platform : IMESSerializable, IMarkedEntity, INotifyPropertyChanged, IPolygonShape, IPolygonEntity, IPolylineShape
    {
        public bool GenerateExtras { get; set; }
        public string XProperties { get; set; }
        private double _pavementThickness;
        private bool _fixHeight;
        private readonly ObservableCollection<PlatformEdge> _edges;
        private PlatformDisplay _display;
        private PlatformType _type;
        private string _mark;
        private PolygonD _shape;
        /// <summary>
        /// Corner elevations, one per Shape point and in the same counter-clockwise order; every
        /// change to Shape's points must change zs at the same index to keep Points correct.
        /// </summary>
        private readonly List<double> zs = new List<double>();
        /// <summary>
        /// Deferred Points query, reset to null whenever the outline or the elevations change.
        /// </summary>
        private IEnumerable<Point3D> cachedPlatformPoints;
        private bool _isValidPlane;
        private bool _isLabeledByEdge;
        /// <summary>
        /// Cache for CanLabelByEdge; null means not yet computed for the current points, and each
        /// "Points" notification resets it.
        /// </summary>
        private bool? _labelByEdge;
        private string _pondprjName=string.Empty;

        public bool IsRoadPlatform { get; set; }

        public event EventHandler<PlatformChangedEventArgs> PlatformPropertyChanged;
        /// <summary>
        /// Wraps an event from an edge or from the display settings, so listeners see this platform
        /// as the source with the inner change nested inside.
        /// </summary>
        private void RaisePlatformPropertyChanged(PlatformChangedEventArgs inner)
        {
            PlatformPropertyChanged?.Invoke(this, new PlatformChangedEventArgs(this, inner));
        }

        private void RaisePlatformPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string property = null)
        {
            PlatformPropertyChanged?.Invoke(this, new PlatformChangedEventArgs(this, property));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// PropertyChanged runs first, and OnMyPropertyChanged, subscribed in the constructor
        /// before any other handler, runs synchronously at its head; so for "Shape" the nested
        /// "Points" and "UniformLevel" notifications are delivered before other listeners hear
        /// "Shape".
        /// </summary>
        public void RaisePropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
            RaisePlatformPropertyChanged(property);
        }

        public Platform()
        {
            // Subscribed before Shape is set, so the "Shape" notification below already runs the
            // point refresh; zs is still empty at that moment, so the plane check is skipped.
            PropertyChanged += OnMyPropertyChanged;
            Shape = new PolygonD();
            DisplayProperties = new PlatformDisplay();
            _edges = new ObservableCollection<PlatformEdge>();
            // Callers only get this read-only wrapper; edits go through _edges, so OnEdgesChanged
            // sees each change and hooks or unhooks the edges involved.
            Edges = new ReadOnlyObservableCollection<PlatformEdge>(_edges);
            _edges.CollectionChanged += OnEdgesChanged;
        }

        /// <summary>
        /// Keeps the forwarding subscriptions in step with the collection: removed edges are
        /// unhooked and added ones hooked, so changes to an edge's properties bubble up as
        /// PlatformPropertyChanged.
        /// </summary>
        private void OnEdgesChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (PlatformEdge edge in e.OldItems.Cast<PlatformEdge>())
                {
                    edge.PropertyChanged -= OnSubPropertyChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (PlatformEdge edge in e.NewItems.Cast<PlatformEdge>())
                {
                    edge.PropertyChanged += OnSubPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Forwards only through PlatformPropertyChanged; edge and display changes neither raise
        /// PropertyChanged nor run the internal refresh.
        /// </summary>
        private void OnSubPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var inner = e as PlatformChangedEventArgs;
            if (inner != null)
            {
                RaisePlatformPropertyChanged(inner);
            }
            else
            {
                RaisePlatformPropertyChanged(new PlatformChangedEventArgs(sender, e.PropertyName));
            }
        }

        /// <summary>
        /// this() runs first and leaves an empty outline; zs then gets one equal elevation per
        /// point before Shape is assigned, so the refresh triggered by Shape sees aligned data, and
        /// each edge gets its own clone of slopeProperties.
        /// </summary>
        public Platform(PolygonD shape, double elevation, SlopeProperties slopeProperties) : this()
        {
            zs = Enumerable.Repeat(elevation, shape.PointList.Count).ToList();
            Shape = shape;
            _edges.AddRange(GetEdges(() => shape.Select(p => Tuple.Create(p.X, p.Y, elevation)), slopeProperties));
        }

        public Platform(Polygon3D shape) : this(shape, SlopeProperties.None) { }

        /// <summary>
        /// Splits each 3D corner into a 2D point for the outline and a z for zs.
        /// </summary>
        public Platform(Polygon3D shape, SlopeProperties slopeProperties)
            : this()
        {
            var points = new List<PointD>(shape.PtList.Count);
            zs = new List<double>(shape.PtList.Count);
            foreach (var pt in shape)
            {
                PointD ppt = (PointD)pt;
                points.Add(ppt);
                zs.Add(pt.Z);
            }
            PolygonD smallpolygon = new PolygonD(points);
            Shape = smallpolygon;
            // The Shape setter stores the outline counter-clockwise, so for a clockwise input the
            // elevations are reversed along with the winding to keep each z with its point.
            if (smallpolygon.Direction != PolyDirection.CounterClockwise)
                zs.Reverse();
            // GetEdges uses only the number of corners in shape; each edge reads its coordinates
            // later through GetPoint.
            _edges.AddRange(GetEdges(() => shape.Select(p => Tuple.Create(p.X, p.Y, p.Z)), slopeProperties));
        }

        public int EdgeCount => Edges.Count;

        public double PavementThickness
        {
            get => _pavementThickness;
            set
            {
                _pavementThickness = value;
                RaisePropertyChanged("PavementThickness");
            }
        }

        public bool FixHeight
        {
            get => _fixHeight;
            set
            {
                _fixHeight = value;
                RaisePropertyChanged("FixHeight");
            }
        }

        public ReadOnlyObservableCollection<PlatformEdge> Edges { get; }

        /// <summary>
        /// Moves the forwarding subscription from the old display object to the new one; replacing
        /// the object raises no change notification of its own.
        /// </summary>
        public PlatformDisplay DisplayProperties
        {
            get => _display;
            set
            {
                if (DisplayProperties != null)
                {
                    DisplayProperties.PropertyChanged -= OnSubPropertyChanged;
                }
                _display = value;
                if (DisplayProperties != null)
                {
                    DisplayProperties.PropertyChanged += OnSubPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Refresh step after any point or elevation change: drops label-by-edge when it no longer
        /// applies, and clears the points cache before IsValidPlane reads LabeledPoint3Ds so that
        /// the check uses current data, then announces "Points".
        /// </summary>
        private void RaisePointsChanged()
        {
            // CanLabelByEdge is only evaluated when IsLabeledByEdge is already true.
            IsLabeledByEdge = IsLabeledByEdge && CanLabelByEdge;
            this.cachedPlatformPoints = null;
            if (zs.Any()) IsValidPlane = new Polygon3D(LabeledPoint3Ds.Select((DALSARIO.Geometry.Point3D p) => new DALSARIO.Geometry.Point3D(p.X, p.Y, p.Z)).ToList()).IsAValidPlane();
            RaisePropertyChanged("Points");
        }

        public IEnumerable<Point3D> Points 
        {
            // The cache holds the deferred query from GetPlatformPoints, not a list; the query is
            // bound to the Shape object it was built from and reads zs on every enumeration, so it
            // has to be cleared whenever _shape is replaced.
            get => cachedPlatformPoints ?? (cachedPlatformPoints = GetPlatformPoints());
        }
        public IEnumerable<Point3D> LabeledPoint3Ds
        {
            get
            {
                return GetLabeledPoints();
            }
            
        }

        /// <summary>
        /// Null LabeledPoints means every corner counts; otherwise corners are taken in label
        /// order, e.g. labels {0,2,3} on a five-corner platform give corners 0, 2 and 3. Each
        /// ElementAt call enumerates the deferred Points query again.
        /// </summary>
        private IEnumerable<Point3D> GetLabeledPoints()
        {
            List<Point3D> pts = new List<Point3D>();
            if (LabeledPoints == null)
                return Points;
            foreach (int i in LabeledPoints)
            {
                pts.Add(Points.ElementAt(i));
            }
            return pts;
        }

        /// <summary>
        /// Builds a new Polygon3D on each read, from all corners whatever the labels are.
        /// </summary>
        public Polygon3D Polygon3D => new Polygon3D(Points.ToList());

        /// <summary>
        /// Copies settings only; the outline, elevations, edges, labels, Mark, FixHeight and
        /// PondPrjName stay as they are.
        /// </summary>
        public void CopyAuxiliaryProperties(Platform template)
        {
            PavementThickness = template.PavementThickness;
            Type = template.Type;
            GenerateExtras = template.GenerateExtras;
            XProperties = template.XProperties;
            IsRoadPlatform = template.IsRoadPlatform;
            DisplayProperties.ShowMark = template.DisplayProperties.ShowMark;
            DisplayProperties.ShowHeight = template.DisplayProperties.ShowHeight;
        }
        
        /// <summary>
        /// Hands interpolation to Polygon3D.GetZ over the labeled corners only, so unlabeled
        /// corners do not shape the result.
        /// </summary>
        public double GetZ(PointD pt2D)
        {
            return new Polygon3D(LabeledPoint3Ds.ToList()).GetZ(pt2D);
        }

        /// <summary>
        /// Reacts to this platform's own notifications: "Points" announces UniformLevel and
        /// invalidates the CanLabelByEdge cache, while "Shape" runs the full refresh, which then
        /// raises "Points".
        /// </summary>
        private void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "Points")
            {
                RaisePropertyChanged("UniformLevel");
                _labelByEdge = null;
            }
            else if (args.PropertyName == "Shape")
            {
                RaisePointsChanged();
            }
        }

        public PlatformType Type
        {
            get => _type;
            set
            {
                _type = value;
                RaisePropertyChanged("Type");
            }
        }

        public string PondPrjName
        {
            get => _pondprjName;
            set
            {
                _pondprjName = value;
                RaisePropertyChanged("PondPrjName");
            }
        }

        /// <summary>
        /// The outline and elevations are always replaced, and reversed together when the input is
        /// clockwise. Edges are rebuilt, and the labels and label-by-edge flag are taken, only when
        /// the point count changes and edges already exist: four edges and five new points give
        /// five new edges from slopeProperties[0..4], while four new points keep the old edges and
        /// labels. In the rebuild case slopeProperties needs one entry per point.
        /// </summary>
        public void SetShape(List<Point3D> newPts, List<SlopeProperties> slopeProperties, int[] labelPoints, bool isLabelByEdge)
        {
            // _shape is set directly, bypassing the Shape setter, so no "Shape" event fires here
            // and the refresh is called explicitly at the end.
            _shape = new PolygonD(newPts.Select((Point3D pp) => (PointD)pp).ToList());
            zs.Clear();
            zs.AddRange(newPts.Select(pp => pp.Z));
            if (_shape.Direction != PolyDirection.CounterClockwise)
            {
                _shape = _shape.ReturnCounterClockWise();
                zs.Reverse();
            }
            if (this._shape.PCount != this._edges.Count && this._edges.Count > 0)
            {
                this._edges.Clear();
                for (int i = 0; i < this._shape.PCount; i++)
                {
                    PlatformEdge item = new PlatformEdge(i, new Func<int, PointD>(this.GetPoint), slopeProperties[i]);
                    this._edges.Add(item);
                }
                this.LabeledPoints = labelPoints;
                // The field is set directly, so no IsLabeledByEdge notification is raised here.
                this._isLabeledByEdge = isLabelByEdge;
            }
            this.RaisePointsChanged();
        }

        public void SetShape(List<Point3D> newPts)
        {
            // Takes the first edge's slope as the template; with no edges, First throws
            // InvalidOperationException.
            SlopeProperties defaultSlope = _edges.First().Slope;
            SetShape(newPts,defaultSlope);
        }


        public void SetShape(List<Point3D> newPts, SlopeProperties templateSlope)
        {
            // Labels every point from 0 to n-1 and turns label-by-edge off; these values only take
            // effect when SetShape rebuilds the edges.
            SetShape(newPts, Enumerable.Repeat(templateSlope.CreateClone(), newPts.Count).ToList(), Enumerable.Range(0,newPts.Count).ToArray(), false);
        }

        #region 几何操作

        public string Mark
        {
            get => _mark;
            set
            {
                _mark = value;
                RaisePropertyChanged("Mark");
            }
        }

        /// <summary>
        /// Match distance for GetPointIndex, applied to X and to Y separately.
        /// </summary>
        private static double tolerance => 1E-08;

        /// <summary>
        /// Linear scan that returns the first corner whose X and Y each differ from pt by less than
        /// tolerance, or -1 when none does.
        /// </summary>
        public int GetPointIndex(PointD pt)
        {
            for (int i = 0; i < _shape.PCount; i++)
                if (Math.Abs(_shape[i].X - pt.X) < tolerance)
                    if (Math.Abs(_shape[i].Y - pt.Y) < tolerance)
                        return i;
            return -1;
        }

        public double Area2D => Shape.Area;

        public PolygonD Shape
        {
            get => _shape;
            private set {
                // Normalising the winding here means every read of Shape sees counter-clockwise
                // order, which zs and the edge indices rely on.
                this._shape = (value.Direction == PolyDirection.CounterClockwise ? value : value.ReturnCounterClockWise());
                this.RaisePropertyChanged("Shape");
            }
        }
        /// <summary>
        /// Keeps four lists aligned: labels, zs, outline points and edges all lose the same index,
        /// and every later edge shifts its EdgeIndex down by one.
        /// </summary>
        public void RemovePoint(int index)
        {
            if (LabeledPoints != null)
            {
                // Removing a labeled corner drops all labels, so every corner counts again;
                // otherwise higher labels shift down, e.g. labels {0,2,4} with index 3 removed
                // become {0,2,3}.
                if(LabeledPoints.Contains(index))
                {
                    LabeledPoints = null;
                }
                else
                {
                    LabeledPoints = LabeledPoints.Select(p => p > index ? p - 1 : p).ToArray();
                }
            }
            zs.RemoveAt(index);
            Shape.RemoveAt(index);
            _edges.RemoveAt(index);
            foreach (var edge in _edges.Skip(index))
            {
                edge.EdgeIndex--;
            }
            // Shape.RemoveAt changed the polygon in place, so "Shape" is raised by hand to run the
            // refresh.
            RaisePropertyChanged("Shape");
        }
        /// <summary>
        /// A NaN Z is interpolated from the labeled corners before anything is inserted. Labels at
        /// or above index move up, e.g. {0,2,4} with an insert at 2 become {0,3,5}, and a null
        /// label set stays null.
        /// </summary>
        public void InsertPoint(int index, Point3D position)
        {
            var z = position.Z;
            if (double.IsNaN(z))
                z = this.GetZ(position.ToPointD());
            var allLabels = LabeledPoints;
            LabeledPoints = allLabels?.Select(p =>p >= index ? p + 1 : p  ).ToArray();
            zs.Insert(index, z);
            Shape.PointList.Insert(index, (PointD)position);
            SlopeProperties slope;
            // With no edges a fixed default slope is used; otherwise the new edge clones the slope
            // of the edge before it, or of edge 0 when inserting at the front.
            if(_edges.Count == 0)
            {
                slope = new SlopeProperties()
                {
                    SlopeOutFillDrain = new NoneDrain(),
                    SlopeOutCutDrain = new NoneDrain(),
                    SlopeInDrain = new NoneDrain(),
                    BermLength = 1500,
                    CutMaxHeight = 4570,
                    FillMaxHeight = 4570,
                    CutRatio = 1.5,
                    Direction = SlopeDirection.None,
                    FillRatio = 2,
                    SlopeInMaxHeight = 4570,
                    SlopeInRatio = 2
                };
            }
            else
            {
                slope = _edges[Math.Max(0, index - 1)].Slope.CreateClone();
            }
            _edges.Insert(index, new PlatformEdge(index, GetPoint, slope));
            // Edges after the new one move their EdgeIndex up, so each still matches its starting
            // corner.
            foreach (var edge in _edges.Skip(index+1))
            {
                edge.EdgeIndex++;
            }
            RaisePropertyChanged("Shape");
        }

        /// <summary>
        /// Marked obsolete with error set to true, so any call fails to compile; it would forward a
        /// NaN Z so that the overload above interpolates the height.
        /// </summary>
        [Obsolete("dont use this, use the above one", true)]
        public void InsertPoint(int index, PointD position)
        {
            InsertPoint(index, new Point3D(position,double.NaN));
        }
        /// <summary>
        /// The point moves in place first, its new Z is then read from the labeled corners, and the
        /// refresh runs through the "Shape" event.
        /// </summary>
        public void MovePoint(int index, PointD to)
        {
            Shape[index] = to;
            zs[index] = GetZ(to);
            RaisePropertyChanged("Shape");
        }

        /// <summary>
        /// Levels the platform by giving every corner the same elevation.
        /// </summary>
        public void SetElevation(double elevation)
        {
            zs.Clear();
            zs.AddRange(Enumerable.Repeat(elevation,Shape.PointList.Count));
            RaisePointsChanged();
        }

        public void SetPointElevation(int pointIndex, double elevation)
        {
            if (pointIndex > Shape.PCount)
                throw new IndexOutOfRangeException(nameof(pointIndex));
            zs[pointIndex] = elevation;
            RaisePointsChanged();
        }

        /// <summary>
        /// Applies all the elevations first and refreshes once at the end; keys are zero-based
        /// corner indices.
        /// </summary>
        public void SetPointElevations(IEnumerable<KeyValuePair<int,double>> elevations)
        {
            foreach (var kv in elevations)
            {
                if (kv.Key > Shape.PCount)
                    throw new IndexOutOfRangeException("pointIndex");
                zs[kv.Key] = kv.Value;
            }
            RaisePointsChanged();
        }

        /// <summary>
        /// Shifts every corner by the same offset and clears the points cache. zs and the edges are
        /// kept, and the edges see the new coordinates because they read points through GetPoint.
        /// No change notification is raised.
        /// </summary>
        public void BatchTranslation(PointD singleOffset)
        {
            var points = Shape.PointList.Select(pt => pt + singleOffset);
            _shape = new PolygonD(points.ToList());
            _shape = _shape.ReturnCounterClockWise();
            this.cachedPlatformPoints = null;
        }

        public void ChangeElevation(double offset)
        {
            var currentZs = zs.Select(z => z + offset).ToArray();
            zs.Clear();
            zs.AddRange(currentZs);
            RaisePointsChanged();
        }

        /// <summary>
        /// Tilts the platform: corner edgeIndex1 and the corner after it (wrapping, e.g. 3 goes to
        /// 0 on four corners) both get elevation1, corner edgeIndex2 gets elevation2, and every
        /// corner is then put on the plane through those three points.
        /// </summary>
        public void SetElevation(int edgeIndex1, int edgeIndex2, double elevation1, double elevation2)
        {
            List<PointD> points = this.Shape.PointList;
            this.SetElevation(edgeIndex1, elevation1, (edgeIndex1 + 1) % points.Count, elevation1, edgeIndex2, elevation2);
        }

        /// <summary>
        /// Builds a plane through three corners at the given heights and overwrites every z from
        /// it, so the other corners move onto that plane.
        /// </summary>
        public void SetElevation(int edgeIndex1, double elevation1, int edgeIndex2, double elevation2, int edgeIndex3, double elevation3)
        {
            List<PointD> points = this.Shape.PointList;
            Plane3D plane = new Plane3D(new Point3D(this.Shape[edgeIndex1], elevation1), new Point3D(this.Shape[edgeIndex2], elevation2), new Point3D(this.Shape[edgeIndex3], elevation3));
            for (int i = 0; i < PointCount; i++)
            {
                zs[i] = plane.GetZ(points[i]);
            }
            RaisePointsChanged();
        }

        /// <summary>
        /// Keys here are one-based: key 1 sets zs[0].
        /// </summary>
        public void SetElevation(KeyValuePair<int, double>[] input)
        {
            for (int i = 0; i < input.Length; i++)
            {
                zs[input[i].Key - 1] = input[i].Value;
            }
            RaisePointsChanged();
        }


        /// <summary>
        /// Deferred iterator that only runs when AddRange enumerates it. Only the number of points
        /// provided matters; each edge gets its own clone of properties and GetPoint as its point
        /// source.
        /// </summary>
        private IEnumerable<PlatformEdge> GetEdges(Func<IEnumerable<Tuple<double, double, double>>> pointProvider, SlopeProperties properties)
        {
            var pointList = pointProvider().ToList();
            for (var i = 0; i < pointList.Count; ++i)
            {
                var item = new PlatformEdge(i, GetPoint, properties.CreateClone());
                yield return item;
            }
        }

        /// <summary>
        /// Wraps the index, e.g. on four corners index 4 returns corner 0, so edge i can read its
        /// end point at i + 1.
        /// </summary>
        private PointD GetPoint(int index)
        {
            var offsetedIndex = index % PointCount;
            return Shape.PointList[offsetedIndex];
        }

        public int PointCount => Shape.PCount;

        /// <summary>
        /// Pairs each outline point with the zs entry at the same index; the query is lazy, so the
        /// values come from zs at the time of enumeration.
        /// </summary>
        private IEnumerable<Point3D> GetPlatformPoints()
        {
            return this.Shape.Select((point, idx) => new Point3D(point, this.zs[idx]));
        }

        /// <summary>
        /// A live read-only view of zs itself, not a copy.
        /// </summary>
        public IReadOnlyList<double> CornerElevations => zs; 

        public bool IsValidPlane
        {
            get => this._isValidPlane;
            set {
                this._isValidPlane = value;
                this.RaisePropertyChanged("IsValidPlane");
            }
        }

        /// <summary>
        /// Threshold that the absolute AngleR values are compared against.
        /// </summary>
        private static double AngleTol = 0.01;
        /// <summary>
        /// False when there are no labels. Otherwise, for each labeled corner i, it measures the
        /// angle at the next labeled corner between the lines to i and to the corner after it,
        /// wrapping round; e.g. with three labels, i = 2 checks the angle at label 0 between labels
        /// 2 and 1. True if any absolute angle is below AngleTol.
        /// </summary>
        public bool SmallAngleExists
        {
            get
            {
                List<Point3D> allps = Points.ToList();
                List<Point3D> curPts = new List<Point3D>();
                if (LabeledPoints == null)
                    return false;

                foreach (int allLabel in LabeledPoints)
                {
                    curPts.Add(allps[allLabel]);
                }
                List<double> angels = new List<double>();;
                for (int i = 0; i < curPts.Count; i++)
                {
                    LineD line1 = new LineD((PointD)curPts[(i + 1) % curPts.Count], (PointD)curPts[i % curPts.Count]);
                    LineD line2 = new LineD((PointD)curPts[(i + 1) % curPts.Count], (PointD)curPts[(i + 2) % curPts.Count]);
                    angels.Add(Math.Abs(line1.AngleR(line2)));
                }
                return angels.Count(rr => rr < AngleTol) > 0;
            }
        }

        /// <summary>
        /// True only when all corners hold exactly the same double value; no tolerance is used, so
        /// 10.0 and 10.0000001 count as different.
        /// </summary>
        public bool UniformLevel => zs.Distinct().CountEquals(1);

        /// <summary>
        /// Indices into Points of the corners that define the platform surface; null means all
        /// corners.
        /// </summary>
        public int [] LabeledPoints { get;  set; }

        public bool IsLabeledByEdge
        {
            get => _isLabeledByEdge;
            set
            {
                _isLabeledByEdge = value;
                RaisePropertyChanged("IsLabeledByEdge");
            }
        }

        /// <summary>
        /// Computed on first read and reused until the next "Points" notification clears
        /// _labelByEdge.
        /// </summary>
        public bool CanLabelByEdge
        {
            get
            {
                if (!_labelByEdge.HasValue)
                {
                    _labelByEdge = CalcLabelByEdge();
                }

                return _labelByEdge.Value;
            }
        }

        /// <summary>
        /// An edge counts as level when its two corner elevations differ by less than 1. Returns
        /// true as soon as two level edges are parallel within Epsilon.Value and do not overlap
        /// under a 0.1 tolerance, e.g. the opposite sides of a flat rectangle; a flat triangle has
        /// no parallel sides and gives false.
        /// </summary>
        private bool CalcLabelByEdge()
        {
            LineD[] lines = new LineD[Shape.PCount];
            double[] heights = new double[Shape.PCount];
            for (int i = 0; i < Shape.PCount; i++)
            {
                int next = (i + 1) % Shape.PCount;
                LineD next_line = new LineD(Shape[i], Shape[next]);
                lines[i] = next_line;

                if (Math.Abs(zs[i] - zs[next]) < 1)
                {
                    heights[i] = Math.Round(zs[i], 3);
                }
                else
                {
                    heights[i] = double.NaN;
                }
            }

            for (int i = 0; i < lines.Length; ++i)
            {
                if (double.IsNaN(heights[i]))
                    continue;

                for (int j = i + 1; j < lines.Length; j++)
                {
                    if(double.IsNaN(heights[j]))
                        continue;

                    if (lines[i].IsLineParallel(lines[j],Epsilon.Value))
                    {
                        if (!lines[i].IsLineOverlapEx(lines[j],0.1))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        #endregion
        #region serialization

        /// <summary>
        /// The version is stored with the data; Deserialize chooses its reading path from it, and
        /// versions 7 and below go to the older reader.
        /// </summary>
        uint IMESSerializable.Version => 8;

        /// <summary>
        /// This field order is the format, and Deserialize reads the same fields in the same order
        /// for version 8.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(PavementThickness);
            writer.Write(Mark);
            writer.Write(FixHeight);
            writer.Write(_edges);
            GeometrySerialization.Serialize(writer, Shape);
            writer.Write(zs);
            writer.Write(DisplayProperties);
            writer.Write(Type);
            writer.Write(IsLabeledByEdge);
            // Writes an is-null flag, then the count and each label; the reader expects the flag
            // first.
            writer.Write(LabeledPoints == null);
            if (LabeledPoints != null)
            {
                writer.Write(LabeledPoints.Length);
                foreach (int i in LabeledPoints)
                {
                    writer.Write(i);
                }
            }
            writer.Write(PondPrjName);
            writer.Write(GenerateExtras);
            writer.Write(XProperties);
        }

        /// <summary>
        /// Reads versions up to 7, whose fields were added in steps: version 1 stops after the
        /// elevations and version 2 after the display settings, from 3 on the type is read, from 5
        /// the labels, from 6 the pond project name and from 7 the extras flag and XProperties.
        /// </summary>
        void DesrializeVerLessThan7(IMESDeserializer reader, uint version)
        {
            PavementThickness = reader.ReadDouble();
            Mark = reader.ReadString();
            FixHeight = reader.ReadBoolean();
            reader.ReadListIntoCollection(_edges);
            Shape = GeometrySerialization.DeserializePolygonD(reader);
            reader.ReadListIntoCollection(zs);
            RaisePointsChanged();
            foreach (var edge in Edges)
            {
                // Deserialized edges get this platform's GetPoint as their point source.
                edge.PointProvider = GetPoint;
            }

            // Defaults for data without label fields: label-by-edge is derived from the geometry
            // and all corners count as labeled.
            IsLabeledByEdge = CanLabelByEdge;
            LabeledPoints = null;
            if (version == 1)
                return;
            DisplayProperties = reader.ReadObject<PlatformDisplay>();
            if (version == 2)
                return;
            Type = reader.ReadEnum<PlatformType>();
            if (version == 3)
                Type = MapType(Type);
            if (version > 4)
            {
                IsLabeledByEdge = reader.ReadBoolean();
                bool isNull = reader.ReadBoolean();
                if (!isNull)
                {
                    // These versions always store exactly three labels, without a count.
                    LabeledPoints = new int[3];
                    for (int i = 0; i < 3; i++)
                    {
                        LabeledPoints[i] = reader.ReadInt32();
                    }
                }
            }

            if (version > 5)
                PondPrjName = reader.ReadString();

            if (version > 6)
            {
                GenerateExtras = reader.ReadBoolean();
                XProperties = reader.ReadString();
            }
        }


        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            if (version <= 7)
            {
                DesrializeVerLessThan7(reader,version);
                return;
            }

            PavementThickness = reader.ReadDouble();
            Mark = reader.ReadString();
            FixHeight = reader.ReadBoolean();
            // Reading into _edges raises CollectionChanged, so each loaded edge is hooked for
            // forwarding.
            reader.ReadListIntoCollection(_edges);
            Shape = GeometrySerialization.DeserializePolygonD(reader);
            reader.ReadListIntoCollection(zs);
            foreach (var edge in Edges)
            {
                edge.PointProvider = GetPoint;
            }

            DisplayProperties = reader.ReadObject<PlatformDisplay>();
            Type = reader.ReadEnum<PlatformType>();
            IsLabeledByEdge = reader.ReadBoolean();
            LabeledPoints = null;
            bool isNull = reader.ReadBoolean();
            if (!isNull)
            {
                int count = reader.ReadInt32();
                LabeledPoints = new int[count];
                for (int i = 0; i < count; i++)
                {
                    LabeledPoints[i] = reader.ReadInt32();
                }

                // Labels pointing past the loaded corners are dropped, so every corner counts
                // instead.
                if (LabeledPoints.Max() >= Points.Count())
                    LabeledPoints = null;
            }

            PondPrjName = reader.ReadString();
            GenerateExtras = reader.ReadBoolean();
            XProperties = reader.ReadString();
            // A final refresh once zs, the labels and the settings are all loaded.
            RaisePointsChanged();
        }

        /// <summary>
        /// Other becomes Road, Road becomes Pond and Pond becomes Other; any other value passes
        /// through unchanged.
        /// </summary>
        private static PlatformType MapType(PlatformType type)
        {
            switch (type)
            {
                case PlatformType.Other:
                    return PlatformType.Road;
                case PlatformType.Road:
                    return PlatformType.Pond;
                case PlatformType.Pond:
                    return PlatformType.Other;
                default:
                    return type;
            }
        }
        #endregion
    }
}
