/*
 * Builds the plan geometry of a T junction between a major and a minor road string: for each side
 * of the minor road it fits a fillet arc of the chosen radius between offset lines of the two
 * roads. The offset lines are taken layer by layer (outer carriageway, shoulder, verge and drain
 * reserve), and each missing layer falls back to the next inner one, ending at the road's
 * zero-offset line. Intersections come from recursive bounding-box subdivision plus an extension
 * of the minor road's end segment. If the arc cannot be fitted, the radius is narrowed by
 * bisection. Results are cached per side and cleared on any junction, road or radius change.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.RenviTra.Engine.Junctions.Generating;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.RenviTra.Engine.Junctions
{
	public class JunctionT : ObservableObject, IJunction
    {
        /// <summary>
        /// Keys for the inherited Get/Set store; each property reads and writes its value under one
        /// of these names.
        /// </summary>
        public const string AtStartOfMinorProperty = "AtStartOfMinor";
        public const string AtLeftOfMajorProperty = "AtLeftOfMajor";
		public const string MajorRoadProperty = "MajorRoad";
		public const string MinorRoadProperty = "MinorRoad";
        public const string IntersectionChainageProperty = "IntersectionChainage";
        public const string LeftRadiusProperty = "LeftRadius";
        public const string RightRadiusProperty = "RightRadius";

		/// <summary>
		/// Is the acuired geometry of the left intersection radius
		/// </summary>
        private JunctionGeometries leftGeometry;

		/// <summary>
		/// Is the acuired geometry of the right intersection radius
		/// </summary>
        private JunctionGeometries rightGeometry;

        /// <summary>
        /// The radii are assigned before the junction subscribes to its own PropertyChanged, but
        /// the cache is still null at that point, so nothing is lost.
        /// </summary>
        public JunctionT()
            : base()
        {
            this.LeftRadius = new JunctionElement();
            this.RightRadius = new JunctionElement();
			// Any change to the junction's own properties, including the side flags and chainage,
			// clears both cached geometries.
			this.PropertyChanged += OnGeometryChanged;
        }

        public bool AtStartOfMinor
        {
            get { return this.Get<bool>(AtStartOfMinorProperty); }
            set { this.Set<bool>(value, AtStartOfMinorProperty); }
        }

        public bool AtLeftOfMajor
        {
            get { return this.Get<bool>(AtLeftOfMajorProperty); }
            set { this.Set<bool>(value, AtLeftOfMajorProperty); }
        }

		public RoadString MajorRoad
		{
			get { return this.Get<RoadString>(MajorRoadProperty); }
			// The handler is detached from the old road before the new one is stored, so each road
			// carries at most one handler; assigning the same road again detaches and reattaches
			// it, leaving one subscription.
			set {
				if (this.MajorRoad != null)
				{
					MajorRoad.GeometryChanged -= OnGeometryChanged;
				}
				this.Set<RoadString>(value, MajorRoadProperty);
				if (value != null)
				{
					value.GeometryChanged += OnGeometryChanged;
				}
			}
		}

		public RoadString MinorRoad
		{
			get { return this.Get<RoadString>(MinorRoadProperty); }
			set {
				if (this.MinorRoad != null)
				{
					MinorRoad.GeometryChanged -= OnGeometryChanged;
				}
				this.Set<RoadString>(value, MinorRoadProperty);
				if (value != null)
				{
					value.GeometryChanged += OnGeometryChanged;
				}
			}
		}

		public double IntersectionChainage
        {
            get { return this.Get<double>(IntersectionChainageProperty); }
            set { this.Set<double>(value, IntersectionChainageProperty); }
        }

        public JunctionElement LeftRadius
        {
            get { return this.Get<JunctionElement>(LeftRadiusProperty); }
            // Uses the same pattern as the road setters, but listens to the element's
            // PropertyChanged so that any edit of the radius element invalidates the cache.
            set 
            {
                if (this.LeftRadius != null)
                    this.LeftRadius.PropertyChanged -= OnGeometryChanged;
                this.Set<JunctionElement>(value, LeftRadiusProperty);
                if (value != null)
                    value.PropertyChanged += OnGeometryChanged;
            }
        }

        public JunctionElement RightRadius
        {
            get { return this.Get<JunctionElement>(RightRadiusProperty); }
            set 
            {
                if (this.RightRadius != null)
                    this.RightRadius.PropertyChanged -= OnGeometryChanged;
                this.Set<JunctionElement>(value, RightRadiusProperty);
                if (value != null)
                    value.PropertyChanged += OnGeometryChanged;
            }
        }

        /// <summary>
        /// Shared handler for the junction's own changes, both roads' GeometryChanged and both
        /// radius elements' PropertyChanged; it only drops the caches, and recomputation waits
        /// until a getter asks for it.
        /// </summary>
        private void OnGeometryChanged(object sender, EventArgs e)
        {
            this.ClearCachedGeometries();
        }

        private void ClearCachedGeometries()
        {
            this.leftGeometry = this.rightGeometry = null;
        }

        public void GetCurve()
        {
        }

		#region Geometries Acuquire

		#region Major Road Offsets

		/// <summary>
		/// RoadElementsDelegate fetches a layer for both sides of a road; RoadElementDelegate picks
		/// a single layer from one side's offsets.
		/// </summary>
		private delegate void RoadElementsDelegate(RoadString road, out RoadOffsetBaseEx elemL, out RoadOffsetBaseEx elemR);
		private delegate RoadOffsetBaseEx RoadElementDelegate(IEnumerable<RoadOffsetBaseEx> roads, double roadLength);

		public RoadOffsetDirection getMajorVerge(ref RoadOffsetBaseEx majorVerge)
		{
			return getMajorElement(getVerges, ref majorVerge);
		}

		public RoadOffsetDirection getMajorDrainReserve(ref RoadOffsetBaseEx majorDrain)
		{
			return getMajorElement(getDrainReserves, ref majorDrain);
		}


		public RoadOffsetDirection getMajorShoulder(ref RoadOffsetBaseEx majorShoulder)
		{
			return getMajorElement(getShoulders, ref majorShoulder);
		}

		public RoadOffsetDirection getMajorOuterCW(ref RoadOffsetBaseEx majorOuterCW)
		{
			return getMajorElement(getOuterCWs, ref majorOuterCW);
		}

		/// <summary>
		/// Keeps only the side of the major road that faces the minor road (left when
		/// AtLeftOfMajor), and returns that side so GetCWGeometry offsets to the same side the
		/// element came from.
		/// </summary>
		private RoadOffsetDirection getMajorElement(RoadElementsDelegate func, ref RoadOffsetBaseEx majorElement)
		{
			RoadOffsetBaseEx left, right;
			func(MajorRoad, out left, out right);
			RoadOffsetDirection majorDir;
			if (AtLeftOfMajor)
			{
				majorElement = left;
				majorDir = RoadOffsetDirection.Left;
			}
			else
			{
				majorElement = right;
				majorDir = RoadOffsetDirection.Right;
			}
			return majorDir;
		}
		#endregion

		#region Minor Road Offsets
		/// <summary>
		/// Both sides are returned because GetGeometry decides which one to use from leftEnd and
		/// AtStartOfMinor.
		/// </summary>
		public void getMinorVerges(out RoadOffsetBaseEx minorVergeL, out RoadOffsetBaseEx minorVergeR)
		{
			getVerges(MinorRoad, out minorVergeL, out minorVergeR);
		}

		public void getMinorDrainReserves(out RoadOffsetBaseEx minorDrainL, out RoadOffsetBaseEx minorDrainR)
		{
			getDrainReserves(MinorRoad, out minorDrainL, out minorDrainR);
		}

		public void getMinorShoulders(out RoadOffsetBaseEx minorShoulderL, out RoadOffsetBaseEx minorShoulderR)
		{
			getShoulders(MinorRoad, out minorShoulderL, out minorShoulderR);
		}

		public void getMinorOuterCWs(out RoadOffsetBaseEx minorOuterCWL, out RoadOffsetBaseEx minorOuterCWR)
		{
			getOuterCWs(MinorRoad, out minorOuterCWL, out minorOuterCWR);
		}
		#endregion

		/// <summary>
		/// Gets the vergi left and right.
		/// </summary>
		/// <param name='road'>
		/// Road.
		/// </param>
		/// <param name='vergeL'>
		/// Verge left.
		/// </param>
		/// <param name='vergeR'>
		/// Verge right.
		/// </param>
		public void getVerges(RoadString road, out RoadOffsetBaseEx vergeL, out RoadOffsetBaseEx vergeR)
		{
			getRoadElements(road, getVerge, out vergeL, out vergeR);
		}

		/// <summary>
		/// Gets the drain reserve left and right.
		/// </summary>
		/// <param name='road'>
		/// Road.
		/// </param>
		/// <param name='drainL'>
		/// Drain left.
		/// </param>
		/// <param name='drainR'>
		/// Drain right.
		/// </param>
		public void getDrainReserves(RoadString road, out RoadOffsetBaseEx drainL, out RoadOffsetBaseEx drainR)
		{
			getRoadElements(road, getDrainReserve, out drainL, out drainR);
		}

		/// <summary>
		/// Gets the shoulder left and right.
		/// </summary>
		/// <param name='road'>
		/// Road.
		/// </param>
		/// <param name='shoulderL'>
		/// Shoulder left.
		/// </param>
		/// <param name='shoulderR'>
		/// Shoulder right.
		/// </param>
		public void getShoulders(RoadString road, out RoadOffsetBaseEx shoulderL, out RoadOffsetBaseEx shoulderR)
		{
			getRoadElements(road, getShoulder, out shoulderL, out shoulderR);
		}

		/// <summary>
		/// Gets the outer calriage way left and right
		/// </summary>
		/// <param name='road'>
		/// Road.
		/// </param>
		/// <param name='outerCWL'>
		/// Outer CW left.
		/// </param>
		/// <param name='outerCWR'>
		/// Outer CW right.
		/// </param>
		public void getOuterCWs(RoadString road, out RoadOffsetBaseEx outerCWL, out RoadOffsetBaseEx outerCWR)
		{
			getRoadElements(road, getOuterCW, out outerCWL, out outerCWR);
		}

		/// <summary>
		/// A side with no offsets gets the zero-offset "ms" carriageway, so neither out value is
		/// left without an element on this path.
		/// </summary>
		private void getRoadElements(RoadString road, RoadElementDelegate func, out RoadOffsetBaseEx elementLeft, out RoadOffsetBaseEx elementRight)
		{
			bool hasLeftOffsets;
			bool hasRightOffsets;
			road.HasRoadOffsets(out hasLeftOffsets, out hasRightOffsets);
			if (hasLeftOffsets)
			{
				// Road length is passed down only so that a fallback to mainString can span the
				// whole road.
				elementLeft = func(road.RoadOffsets2.GetLeftOffsets(), road.GetLength());
			}
			else
				elementLeft = mainString(road.GetLength());

			if (hasRightOffsets)
			{
				elementRight = func(road.RoadOffsets2.GetRightOffsets(), road.GetLength());
			}
			else
				elementRight = mainString(road.GetLength());
		}

		/// <summary>
		/// The fallback chain runs drain reserve, then verge, then shoulder, then carriageway, then
		/// the zero-offset line. Each step takes the last matching element in the order the road's
		/// offset list yields them.
		/// </summary>
		private RoadOffsetBaseEx getDrainReserve(IEnumerable<RoadOffsetBaseEx> roads, double roadLength)
		{
			//get last drain reserve, if doesn't exist get verge
			RoadOffsetBaseEx result = roads.Where(x => x is DrainReserve).LastOrDefault();
			if (result == null)
			{
				result = getVerge(roads, roadLength);
			}
			return result;
		}

		private RoadOffsetBaseEx getVerge(IEnumerable<RoadOffsetBaseEx> roads, double roadLength)
		{
			//get last verge, if doesn't exist get shoulder
			RoadOffsetBaseEx result = roads.Where(x => x is Verge2).LastOrDefault();
			if (result == null)
				result = getShoulder(roads, roadLength);
			return result;
		}

		private RoadOffsetBaseEx getShoulder(IEnumerable<RoadOffsetBaseEx> roads, double roadLength)
		{
			//get last shoulder, if doesn't exist get outer carriageway
			RoadOffsetBaseEx result = roads.Where(x => x is Shoulder2).LastOrDefault();
			if (result == null)
				result = getOuterCW(roads, roadLength);
			return result;
		}

		private RoadOffsetBaseEx getOuterCW(IEnumerable<RoadOffsetBaseEx> roads, double roadLength)
		{
			//get outer Carriageway or main carriageway
			RoadOffsetBaseEx result = roads.Where(x => x is CarriageWay2).LastOrDefault();
			if (result == null)
			{
				result = mainString(roadLength);
			}
			return result;
		}

		/// <summary>
		/// A zero-offset carriageway over the full length stands in for the road's own line when a
		/// side has no usable offset.
		/// </summary>
		private CarriageWay2 mainString(double roadLength)
		{
			var result = new CarriageWay2("ms", roadLength) {
				OffsetStart = 0,
				OffsetEnd = 0
			};
			return result;
		}

		#endregion

		#region Left/Right Geometries Acquire

		/// <summary>
		/// Computed on first request after an invalidation; the assignment follows the call, so any
		/// clearing raised while the radius is adjusted does not discard this result.
		/// </summary>
		public JunctionGeometries GetLeftGeometries()
		{
			if (leftGeometry == null)
				leftGeometry = GetGeometries_AdjustRadius(this.LeftRadius, true);
			return leftGeometry;
		}

		public JunctionGeometries GetRightGeometries()
		{
			if (rightGeometry == null)
				rightGeometry = GetGeometries_AdjustRadius(this.RightRadius, false);
			return rightGeometry;
		}

		/// <summary>
		/// Gets the geometries adjusting radius to avoid errors in intesection
		/// </summary>
		/// <returns>
		/// The geometries.
		/// </returns>
		/// <param name='radius'>
		/// Radius.
		/// </param>
		/// <param name='leftEnd'>
		/// Left end.
		/// </param>
		private JunctionGeometries GetGeometries_AdjustRadius(JunctionElement radius, bool leftEnd)
		{
			// The requested radius is kept as the upper bound for the search below. MainRadius on
			// the element is changed in place, so the caller's radius can end up smaller than it
			// set.
			double origMainRadius = (radius.MainRadius);
			try
			{
				return GetGeometries(radius, leftEnd);
			}
			catch (ArgumentOutOfRangeException)
			{
				// Radius 0 is tried first as the lower bound. If even that throws, an empty
				// JunctionGeometries is returned.
				radius.MainRadius = 0;
				try
				{
					return BinarySearchRadiusAdjust(radius, leftEnd, origMainRadius, 0, GetGeometries(radius, leftEnd));
				}
				catch (ArgumentOutOfRangeException)
				{
					return new JunctionGeometries();
				}

			}
		}

		/// <summary>
		/// Bisects between best (known to work) and badEnd (known to fail) until they are within
		/// 0.001. Example: a requested 10 fails and 0 works; 5 works, so best becomes 5; 7.5 fails,
		/// so badEnd becomes 7.5; this continues until the gap is under 0.001, then MainRadius is
		/// set to best and that run's result is returned.
		/// </summary>
		private JunctionGeometries BinarySearchRadiusAdjust(JunctionElement radius, bool leftEnd, double badEnd, double best, JunctionGeometries result)
		{
			if (badEnd - best < 0.001)
			{
				radius.MainRadius = best;
				return result;
			}
			// Midpoint of the interval, written as an offset down from badEnd.
			double newValue = badEnd - (badEnd - best) / 2;
			radius.MainRadius = newValue;
			try
			{
				JunctionGeometries newResult = GetGeometries(radius, leftEnd);
				return BinarySearchRadiusAdjust(radius, leftEnd, badEnd, newValue, newResult);
			}
			catch (ArgumentOutOfRangeException)
			{
				// On failure the midpoint becomes the new failing bound, and the last good result
				// is carried forward unchanged.
				return BinarySearchRadiusAdjust(radius, leftEnd, newValue, best, result);
			}
		}

		/// <summary>
		/// Each layer is built the same way, and a layer that falls back to an inner element yields
		/// the same geometry as that inner layer. Any ArgumentOutOfRangeException from a layer
		/// escapes to the radius search.
		/// </summary>
		private JunctionGeometries GetGeometries(JunctionElement radius, bool leftEnd)
		{
			RoadOffsetBaseEx majorElement = null;
			var majorDir = getMajorOuterCW(ref majorElement);
			RoadOffsetBaseEx minorElementL, minorElementR;
			getMinorOuterCWs(out minorElementL, out minorElementR);
			var newGeometryCW = GetGeometry(radius, leftEnd, majorDir, majorElement, minorElementL, minorElementR);
			majorDir = getMajorShoulder(ref majorElement);
			getMinorShoulders(out minorElementL, out minorElementR);
			var newShoulderGeometry = GetGeometry(radius, leftEnd, majorDir, majorElement, minorElementL, minorElementR);
			majorDir = getMajorVerge(ref majorElement);
			getMinorVerges(out minorElementL, out minorElementR);
			// Despite its name, newCWGeometry holds the verge layer.
			var newCWGeometry = GetGeometry(radius, leftEnd, majorDir, majorElement, minorElementL, minorElementR);
			majorDir = getMajorDrainReserve(ref majorElement);
			getMinorDrainReserves(out minorElementL, out minorElementR);
			var newDrainReserveGeometry = GetGeometry(radius, leftEnd, majorDir, majorElement, minorElementL, minorElementR);

			// The carriageway arc is always stored. Each outer layer is stored only when it is
			// non-null and differs by Equals from every layer inside it, so layers that fell back
			// are left empty.
			JunctionGeometries result = new JunctionGeometries {
				CWGeometry = newGeometryCW
			};
			if (newShoulderGeometry != null && !newShoulderGeometry.Equals(newGeometryCW))
				result.ShoulderGeometry = newShoulderGeometry;
			if (newCWGeometry != null && !newCWGeometry.Equals(newGeometryCW) && !newCWGeometry.Equals(newShoulderGeometry))
				result.VergeGeometry = newCWGeometry;
			if (newDrainReserveGeometry != null && !newDrainReserveGeometry.Equals(newGeometryCW) && !newDrainReserveGeometry.Equals(newShoulderGeometry) && !newDrainReserveGeometry.Equals(newCWGeometry))
				result.DrainReserveGeometry = newDrainReserveGeometry;
			return result;
		}

		/// <summary>
		/// Gets the actual geometry.
		/// </summary>
		/// <returns>
		/// The geometry.
		/// </returns>
		/// <param name='radius'>
		/// Radius.
		/// </param>
		/// <param name='leftEnd'>
		/// Left end.
		/// </param>
		/// <param name='majorDir'>
		/// Major direction.
		/// </param>
		/// <param name='majorElement'>
		/// Major element.
		/// </param>
		/// <param name='minorElementL'>
		/// Minor element left.
		/// </param>
		/// <param name='minorElementR'>
		/// Minor element right.
		/// </param>
		private JunctionGeometry GetGeometry(JunctionElement radius, bool leftEnd, RoadOffsetDirection majorDir, RoadOffsetBaseEx majorElement, RoadOffsetBaseEx minorElementL, RoadOffsetBaseEx minorElementR)
		{
			// The major offset line comes from the side picked by getMajorElement; the minor side
			// depends on which arc is being built and on which end of the minor road meets the
			// major.
			IList<DALSARIO.Geometry.PointD> gmoCWMajor = MajorRoad.GetCWGeometry(majorDir, majorElement).Get2DPoints(1d);
			IList<DALSARIO.Geometry.PointD> gmoCWMinor = null;
			// At the start of the minor road, the left arc uses the minor road's right offset and
			// the right arc uses its left offset; at the end of the minor road the sides swap.
			if (AtStartOfMinor)
			{
				if (minorElementR != null && leftEnd)
					gmoCWMinor = MinorRoad.GetCWGeometry(RoadOffsetDirection.Right, minorElementR).Get2DPoints(1d);
				else if (minorElementL != null)
					gmoCWMinor = MinorRoad.GetCWGeometry(RoadOffsetDirection.Left, minorElementL).Get2DPoints(1d);
			}
			else
			{
				if (minorElementR != null && leftEnd)
					gmoCWMinor = MinorRoad.GetCWGeometry(RoadOffsetDirection.Left, minorElementL).Get2DPoints(1d);
				else if (minorElementL != null)
					gmoCWMinor = MinorRoad.GetCWGeometry(RoadOffsetDirection.Right, minorElementR).Get2DPoints(1d);
			}
			if (gmoCWMinor == null)
			{
				return null;
			}

			// Step directions for walking the two lines away from the intersection. Example: at
			// the start of the minor road (minorInc 1), on the left of the major (majorInc -1),
			// for the left arc (leftEnd true): majorIncrement = -1 × -1 = 1 and minorIncrement = 1
			// × 1 = 1.
			int minorInc = (AtStartOfMinor ? 1 : -1);
			int majorInc = (AtLeftOfMajor ? -1 : 1);
			int majorIncrement = (leftEnd ? -1 : 1) * majorInc;
			int minorIncrement = (leftEnd ? 1 : -1) * minorInc;
			PointD intersection = PointD.Empty;
			try
			{
				// FindIntersection may move the minor line's end point onto the major line, so the
				// list passed on below is the adjusted one.
				FindIntersection(radius, gmoCWMajor, gmoCWMinor, ref intersection);
			}
			catch
			{
				// Any failure to intersect zeroes the radius on the shared element and yields no
				// geometry for this layer. Later layers in the same GetGeometries run then start
				// from radius 0.
				radius.MainRadius = 0;
				return null;
			}

			List<ParallelIntersectable> minorIntersectables = IntersectableCreator.createIntersectables(gmoCWMinor, intersection, minorInc, minorIncrement, radius.MainRadius, false);

			// The closed flag of the major road is passed only on the major side; the minor line
			// is always treated as open.
			List<ParallelIntersectable> majorIntersectables = IntersectableCreator.createIntersectables(gmoCWMajor, intersection, majorIncrement, majorInc, radius.MainRadius, MajorRoad.IsClosed);

			// The finder takes the minor line first, so PointOnOne lies on the minor road and
			// PointOnTwo on the major road.
			var finder = new ArcGeometryFinder(minorIntersectables, majorIntersectables);
			finder.Compute();

			PointD? ptCenter = finder.Center;
			PointD? ptOnOne = finder.PointOnOne;
			PointD? ptOnTwo = finder.PointOnTwo;

			// No centre means the radius does not fit. This exception is what drives the bisection
			// in BinarySearchRadiusAdjust; past this point ptCenter always has a value.
			if (!ptCenter.HasValue)
				throw new ArgumentOutOfRangeException("Unable to generate junction with given radius.");

			// Chainages are measured on each road's own line: the tangent points are mapped onto
			// those polylines and converted to distances along the roads.
			var gmoCWMajorPlane = MajorRoad.GetGeometry(true).Get2DPoints(1d);
			var gmoCWMinorPlane = MinorRoad.GetGeometry(true).Get2DPoints(1d);

			JunctionGeometry res = new JunctionGeometry
			{
				ArcCenter = (ptCenter.HasValue ? ptCenter.Value : new PointD()),
				ArcRadius = radius.MainRadius,
				PointOnMajor = (ptOnTwo.HasValue ? ptOnTwo.Value : new PointD()),
				PointOnMinor = (ptOnOne.HasValue ? ptOnOne.Value : new PointD()),
				ChainageOnMajor = MajorRoad.GetDistance(gmoCWMajorPlane.MapPointToLine(ptOnTwo.Value)),
				ChainageOnMinor = MinorRoad.GetDistance(gmoCWMinorPlane.MapPointToLine(ptOnOne.Value)),
				IntersectionPoint = intersection
			};
			return res;
		}

		/// <summary>
		/// Finds the intersection between the two road offsets, and changes the starting point of the minor offset.
		/// </summary>
		/// <param name='radius'>
		/// Radius.
		/// </param>
		/// <param name='gmoCWMajor'>
		/// Major carriageway points.
		/// </param>
		/// <param name='gmoCWMinor'>
		/// Minor carriageway points.
		/// </param>
		/// <param name='intersectionPoint'>
		/// Intersection point.
		/// </param>
		private void FindIntersection(JunctionElement radius, IList<DALSARIO.Geometry.PointD> gmoCWMajor, IList<DALSARIO.Geometry.PointD> gmoCWMinor, ref DALSARIO.Geometry.PointD intersectionPoint)
		{
			// Real crossings of the two polylines are collected first; crossings of the minor
			// road's end segment, extended, are added after them, so every index at or above
			// actualIntersections belongs to the extension.
			List<DALSARIO.Geometry.PointD> ipt = new List<DALSARIO.Geometry.PointD>();
			List<double> gmIdx = new List<double>();
			List<double> gmIpt = new List<double>();
			FindRealIntersections(gmoCWMajor, gmoCWMinor, ipt);
			int actualIntersections = ipt.Count;
			DALSARIO.Geometry.LineD newMinorFirstSegment;
			DALSARIO.Geometry.PointD estimatedIntersection;
			if (AtStartOfMinor)
			{
				newMinorFirstSegment = new DALSARIO.Geometry.LineD(gmoCWMinor[0], gmoCWMinor[1]);
				estimatedIntersection = gmoCWMinor[0];
			}
			else
			{
				// At the end of the minor road the segment is built from the last point back to
				// the one before it, so in both cases it starts at the end that meets the major
				// road.
				newMinorFirstSegment = new DALSARIO.Geometry.LineD(gmoCWMinor[gmoCWMinor.Count - 1], gmoCWMinor[gmoCWMinor.Count - 2]);
				estimatedIntersection = gmoCWMinor[gmoCWMinor.Count - 1];
			}

			// A tolerance of 0.01 is passed for the segment hits. With no hit at all the plain
			// Exception thrown here is caught by GetGeometry's catch-all.
			gmoCWMajor.IntersectsAnyMany(newMinorFirstSegment, ipt, gmIdx, gmIpt, 0.01);
			if (ipt.Count == 0)
				throw new Exception("Unable to find intersection of roads");

			// Extension hits count double. Example: a real crossing 4 from the minor end and an
			// extension hit 1.5 away give 4 and 3, so the extension hit wins; at 2.5 it would
			// score 5 and the real crossing would win.
			List<double> distances = ipt.Select((x, i) => x.Distance(estimatedIntersection) * (i < actualIntersections ? 1 : 2)).ToList();
			var mindist = distances.Min();
			int firstIntersection = -1;
			// The lowest index of the minimum is taken, so on a tie a real crossing beats an
			// extension hit.
			for (int i = 0; i < distances.Count; ++i)
			{
				if (distances[i] == mindist)
				{
					firstIntersection = i;
					break;
				}
			}

			// When the extension hit is chosen, the minor line's end point is moved onto the major
			// line, which shortens or lengthens the minor line to meet it.
			if (firstIntersection >= actualIntersections)
			{
				if (AtStartOfMinor)
					gmoCWMinor[0] = ipt[firstIntersection];
				else
					gmoCWMinor[gmoCWMinor.Count - 1] = ipt[firstIntersection];
			}
			intersectionPoint = ipt[firstIntersection];
		}

		/// <summary>
		/// Divide and conquer: while the padded boxes overlap, the polyline with more than two
		/// points is split in half and both halves are tested, and only single-segment pairs are
		/// intersected exactly, with a tolerance of 0.000001.
		/// </summary>
		private void FindRealIntersections(IEnumerable<DALSARIO.Geometry.PointD> geom1, IEnumerable<DALSARIO.Geometry.PointD> geom2, IList<DALSARIO.Geometry.PointD> ipt)
		{
			if (BoundingBox(geom1).Overlap(BoundingBox(geom2)))
			{
				if (geom1.Count() > 2)
				{
					// The halves share the middle point, so no segment is lost. Example: with 5
					// points, Take 3 gives points 0 to 2 and Skip 2 gives points 2 to 4.
					IEnumerable<DALSARIO.Geometry.PointD> geom11 = geom1.Take(geom1.Count() / 2 + 1);
					IEnumerable<DALSARIO.Geometry.PointD> geom12 = geom1.Skip(geom1.Count() / 2);
					// The arguments are swapped on recursion, so the two polylines are split in
					// turn rather than one being split down to a single segment first.
					FindRealIntersections(geom2, geom11, ipt);
					FindRealIntersections(geom2, geom12, ipt);
					return;
				}
				if (geom2.Count() > 2)
				{
					IEnumerable<DALSARIO.Geometry.PointD> geom21 = geom2.Take(geom2.Count() / 2+1);
					IEnumerable<DALSARIO.Geometry.PointD> geom22 = geom2.Skip(geom2.Count() / 2);
					FindRealIntersections(geom1, geom21, ipt);
					FindRealIntersections(geom1, geom22, ipt);
					return;
				}
				
				// At this point both inputs have at most two points, so first and last define the
				// single segment.
				DALSARIO.Geometry.LineD seg1 = new DALSARIO.Geometry.LineD(geom1.First(), geom1.Last());
				DALSARIO.Geometry.LineD seg2 = new DALSARIO.Geometry.LineD(geom2.First(), geom2.Last());
				DALSARIO.Geometry.PointD point = new DALSARIO.Geometry.PointD();
				if (seg1.Intersect(seg2, out point, 0.000001))
					ipt.Add(point);
			}
		}

		/// <summary>
		/// The box is enlarged by 1 on every side, so nearly touching or axis-aligned segments
		/// still count as overlapping and reach the exact test.
		/// </summary>
		private DALSARIO.Geometry.RectangleD BoundingBox(IEnumerable<DALSARIO.Geometry.PointD> geom)
		{
			double maxy = Double.NegativeInfinity;
			double maxx = Double.NegativeInfinity;
			double miny = Double.PositiveInfinity;
			double minx = Double.PositiveInfinity;
			foreach(var pt in geom)
			{
				if (pt.Y > maxy)
					maxy = pt.Y;
				if (pt.Y < miny)
					miny = pt.Y;
				if (pt.X > maxx)
					maxx = pt.X;
				if (pt.X < minx)
					minx = pt.X;

			}
			return new DALSARIO.Geometry.RectangleD(minx - 1, miny - 1, maxx - minx + 2, maxy - miny + 2);
		}
		#endregion

        /// <summary>
        /// Built from both roads' marks, or "-NA-" while either road is unset.
        /// </summary>
        public string ID
        {
            get 
            {
                if (this.MajorRoad != null && this.MinorRoad != null)
                    return this.MajorRoad.Mark + " - " + this.MinorRoad.Mark;
                return "-NA-";
            }
        }
        
        public string Mark { get; set; }
		public PointD Location { get; set; }

        /// <summary>
        /// Always yields exactly two items, major first, even when either is null.
        /// </summary>
        public IEnumerable<RoadString> GetRoads()
        {
			yield return this.MajorRoad;
			yield return this.MinorRoad;
        }

        public IEnumerable<JunctionElement> GetJunctionProperties()
        {
            yield return this.LeftRadius;
            yield return this.RightRadius;
        }

        /// <summary>
        /// Two junctions are equal when they join the same roads (compared with ==) on the same
        /// side of the major and at the same end of the minor; radii, chainage and mark are
        /// ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            JunctionT other = obj as JunctionT;
            if (other == null)
                return false;
            return this.MajorRoad == other.MajorRoad
                && this.MinorRoad == other.MinorRoad
                && this.AtLeftOfMajor == other.AtLeftOfMajor
                && this.AtStartOfMinor == other.AtStartOfMinor;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return "JunctionT [" + this.ID + "]";
        }
    }
}
