using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;
using PointerEnumerator = DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers.PointersDirection;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData
{
	/// <summary>
	/// <para>
	/// A 2D plane represented as part of the cliff (3D wall) created by the ray sets comes from the start and end point (a line).
	/// Internally, we call it composite plane because it is composed of multiple planes. A plane is further composed of multiple rays. 
	/// A ray should have its starting point and a direction. The direction should be the normal vector derived from the geometric plane were it is cast.
	/// </para>
	/// <remarks>
	/// <para>
	/// The followings are the list of invariants, an object should satisfy. They are mostly constant, but might change as a result
	/// when navigating the plane. However; this class does not consider navigation. So, all the invariant holds even when it is nevigating.
	/// The top most object is supposed take care of these behavior.
	/// </para>
	/// <para>
	/// <see cref="DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.Cliffwalk.XRayNavigator"/> is one of such object which takes care of this behaviior. See IRayNavigator interface for more information.
	/// </para>
	/// <list type="number">
	/// <item>ListOfRaysStartingPoints.Count == AlLRayGeometryGroups.RayGeomObjects.Count + 1</item>
	/// </list>
	/// </para>
	/// <para>
	/// Use IRayNavigator offered type of interface to access elements.
	/// </para>
	/// <para>
	/// In theory, it does not need to be limited in a plane. It can take three dimensional points as an input and generate geometry objects on an arbitrary point in space. 
	/// However; for geometric operation, like computing normal direction, the first numbers of points should be planr.
	/// </para>
	/// <para>
	/// Thus, if you consider the geometry as a wall object, the StartPt and EndPt should be the lines of the foundation of the wall. Then
	/// all the rays will be cast upwards from the normalized direction of the wall. (I do not know whether this is a meaningful conclusion.)
	/// </para>
	/// <para>
	/// Whether to compose a plane on an arbitrary location or not depends on the client. In the current design philosophy of the cliff walk algorithm, 
	/// the key point of this design philosphy is not the physical soundness. Rather, the purpose is to make logical integrity. I think the geometric and
	/// physical correctness will always follow if the client code has been written wisely. The wisdom here is always measured by the 
	/// accountability of the client of the ray because the ray can cast to any direction in possible case. but in physical possibility,
	/// a ray cast to the parallel to the bottom of the object is not possible. so we need to ensure on the client to ensure the safety.
	/// A better solution is to move this logic into this class. our design philosophy says composition first. So, if we do not compose
	/// this class to some. All the control should be done in the client. We currently trust abend the responsibility to client code.
	/// This might be desperate in the future.
	/// </para>
	/// </remarks>
	/// </summary>
	internal class CompositePlane
	{
		/// <summary>
		/// True when this plane stands for a cut slope rather than a fill slope; nothing in this
		/// class reads it.
		/// </summary>
		public bool IsCutSlope { get; set; }

		public List<SlopeDirection>	Directions { get; set; }

		/// <summary>
		/// Null when Directions is empty; throws when Directions itself is null.
		/// </summary>
		public SlopeDirection CurrDirection { get => Directions.FirstOrDefault(); }

		/// <summary>
		/// Rebuilt on every SetRayObject call, so holders of an older group keep stale rays.
		/// </summary>
		public RayGeometryGroup AlLRayGeometryGroups { get; private set; }

		/// <summary>
		/// StartPt of the Line
		/// </summary>
		public Point3D StartPt => ListOfRaysStartingPoints.First();

		/// <summary>
		/// EndPt of the line
		/// </summary>
		public Point3D EndPt => ListOfRaysStartingPoints.Last();

		/// <summary>
		/// Represented as 2D Line
		/// </summary>
		public DALSARIO.Geometry.Line3D EdgeLine => new Geometry.Line3D(StartPt, EndPt);

		/// <summary>
		/// Projects a 2D point onto the edge line and returns its position parameter along StartPt
		/// to EndPt.
		/// </summary>
		public double Findt(DALSARIO.Geometry.PointD pt2D)
		{
			return ((LineD)EdgeLine).MapPointToLinePos(pt2D);
		}

		/// <summary>
		/// The index of the original line in polygonD
		/// </summary>
		public int LineIndex { get; set; }
		/// <summary>
		/// The index of the line in PolygonD which becomes the previous. It might be 0 ~ number of lines - 1. -1 if does not exists
		/// </summary>
		public int PrevLineIndex { get; private set; }
		/// <summary>
		/// Next of the line
		/// </summary>
		public int NextLineIndex { get; private set; }

		/// <summary>
		/// Several cliff data object might share not only than StartNormalVector,
		/// EndNormalVector but also the main body. It could ideally represented as
		/// graph. Then what this object provide is the list of adjucecnt indexes
		/// </summary>
		public System.Collections.Generic.IEnumerable<int>	NeighbourIndices { get; set; }

		public bool IncludeStartNormal 
		{
			get;
			private set;
		}

		public bool IncludeEndNormal 
		{ 
			get; 
			private set;
		}

		/// <summary>
		/// Segments between consecutive starting points, e.g. 5 points give 4 sections.
		/// </summary>
		public int NumSection
		{
			get
			{
				return ListOfRaysStartingPoints.Count - 1;
			}
		}

		/// <summary>
		/// First and last entries define StartPt and EndPt; an empty list makes both throw.
		/// </summary>
		public List<DALSARIO.Geometry.Point3D> ListOfRaysStartingPoints { get; private set; }

		/// <summary>
		/// Generate the starting points of the casting rays.
		/// </summary>
		/// <param name="ptStart">Plane Center Start</param>
		/// <param name="ptEnd"> PlaneCenter End </param>
		/// <param name="numSection">Number of Casting Rays</param>
		private static List<DALSARIO.Geometry.Point3D> GeneratePts(DALSARIO.Geometry.Point3D ptStart, DALSARIO.Geometry.Point3D ptEnd, int numSection)
		{
			// Produces numSection + 1 evenly spaced points including both ends; numSection 0
			// divides 0 by 0 and gives NaN.
			List<DALSARIO.Geometry.Point3D> ret = new List<Geometry.Point3D>();

			DALSARIO.Geometry.Line3D line = new DALSARIO.Geometry.Line3D(ptStart, ptEnd);

			for (int i = 0; i <= numSection; ++i)
			{
				// For numSection 4, t runs 0, 0.25, 0.5, 0.75, 1.
				var t = (double)i / numSection;
				var centerPt = line.Interpolate(t);
				ret.Add(centerPt);
			}

			return ret;
		}

		/// <summary>
		/// Generate Composite Plane of Ray Casting.
		/// </summary>
		/// <param name="ptStart">Plane Center Start</param>
		/// <param name="ptEnd"> PlaneCenter End </param>
		/// <param name="numSection">Number of Casting Rays</param>
		public CompositePlane(DALSARIO.Geometry.Point3D ptStart, DALSARIO.Geometry.Point3D ptEnd, int numSection, 
			PointersDirection directionalPointers, 
			PointersDirection startPointerDirection, 
			PointersDirection endPointerDirection,
			int lineIndex,
			bool includeStartNormalVector,
			bool includeEndNormalVector,
			int prevLineIndex,
			int nextLineIndex) 
			: this(GeneratePts(ptStart, ptEnd, numSection), directionalPointers, 
				  startPointerDirection, 
				  endPointerDirection,
				  lineIndex,
				  includeStartNormalVector,
				  includeEndNormalVector,
				  prevLineIndex,
				  nextLineIndex)
		{
		}

		/// <summary>
		/// Every starting point gets its own copy of the pointer direction, so advancing one ray
		/// never advances another.
		/// </summary>
		public CompositePlane(List<Geometry.Point3D> rayStartingPoints,
			PointersDirection directionalPointers,
			PointersDirection startPointerDirection,
			PointersDirection endPointerDirection,
			int lineIndex,
			bool includeStartNormalVector,
			bool includeEndNormalVector,
			int prevLineIndex,
			int nextLineIndex)
		{
			PrevLineIndex = prevLineIndex;
			NextLineIndex = nextLineIndex;
			LineIndex = lineIndex;
			ListOfRaysStartingPoints = rayStartingPoints;
			// One copy per starting point keeps directionalPointers[i] in step with
			// ListOfRaysStartingPoints[i] in SetRayObject.
			List<PointersDirection> pointDirections = new List<PointersDirection>();
			for(int i = 0; i < ListOfRaysStartingPoints.Count; ++i)
			{
				pointDirections.Add(directionalPointers.Copy());
			}
			SetRayObject(pointDirections, 
				startPointerDirection, 
				endPointerDirection, 
				includeStartNormalVector, 
				includeEndNormalVector);
		}

  		/// <summary>
  		/// The caller owns the per-point list and must supply at least NumSection + 1 entries, one
  		/// per starting point.
  		/// </summary>
  		public CompositePlane(List<Geometry.Point3D> rayStartingPoints, List<PointersDirection> directionalPointers,
			PointersDirection startPointerDirection,
			PointersDirection endPointerDirection,
			int lineIndex,
			bool includeStartNormalVector,
			bool includeEndNormalVector,
			int prevLineIndex,
			int nextLineIndex)
		{
			PrevLineIndex = prevLineIndex;
			NextLineIndex = nextLineIndex;
			LineIndex = lineIndex;
			ListOfRaysStartingPoints = rayStartingPoints;
			 
			SetRayObject(directionalPointers, 
				startPointerDirection, 
				endPointerDirection, 
				includeStartNormalVector, 
				includeEndNormalVector);
		}

		/// <summary>
		/// Traverse to the next position
		/// </summary>
		public void MoveNextFront()
		{
			// Rays advance first; the direction list is then rotated so the old head moves to the
			// back and CurrDirection follows the next layer.
			AlLRayGeometryGroups.MoveNextFront();
			if (Directions != null) 
			{
				// Throws on an empty list; only a null list is skipped.
				var slopeDirection = Directions.First();
				Directions.RemoveAt(0);
				Directions.Add(slopeDirection);	
			}
		}


		/// <summary>
		/// Rewinds every pointer direction in the group; the null check covers calls made before
		/// the group first exists.
		/// </summary>
		public void	Reset()
		{
			AlLRayGeometryGroups?.Reset();
		}

		/// <summary>
		/// If you measure the distance between the two consequtive points -- StParameters[i], StParameters[i+1] -
		/// it will be the length. 
		/// </summary>
		public double SegmentLength
		{
			get
			{
				// Length of one section, e.g. a 10 m edge with 4 sections gives 2.5 m.
				return (EndPt - StartPt).Length() / NumSection;
			}
		}

		/// <summary>
		/// The returned value is both normalized and equal to the Direction Ray of DigitalRune.Geometry.Shapes.RayShape Type.
		/// However; unlike Direction, it is not internally normalized.
		/// </summary>
		public DALSARIO.Geometry.Point3D PlaneStartLineNormalized
		{
			get
			{
				// Unit vector along the edge from StartPt to EndPt; zero length when both points
				// coincide.
				return (EndPt - StartPt).Normalize();
			}
		}
		/// <summary>
		/// Internal factory method who is in charge of creatung underlying DigitalRune ray immplieemntaitons.
		/// </summary>
		/// <param name="directionalPointers"></param>
		/// <param name="startPointerDirection"></param>
		/// <param name="endPointerDirection"></param>
		/// <param name="includeStartNormalVector"></param>
		/// <param name="includeEndNormalVector"></param>
		private void SetRayObject(
			List<PointersDirection> directionalPointers,
			PointersDirection startPointerDirection, 
			PointersDirection endPointerDirection,
			bool includeStartNormalVector, bool includeEndNormalVector)
		{
			var tempArray = new List<RayShapeWithGeomIndex<RayShapeNormalEnhance>>();
			// Rewinds the previous group's pointers before the group is replaced at the end of
			// this method.
			this.Reset();
			this.IncludeStartNormal = includeStartNormalVector;
			this.IncludeEndNormal	= includeEndNormalVector;

			RayShapeWithGeomIndex<RayShapeSlantedEnhance> startPtrGeomRay = null;
			RayShapeWithGeomIndex<RayShapeSlantedEnhance> endPtrGeomRay = null;

			if (directionalPointers != null)
			{
				// Counts only rays actually built, so RayInPlaneIndex stays contiguous from 0 when
				// the start normal is skipped.
				int index = 0;
				for (int i = 0; i <= NumSection; ++i)
				{
					// Excluding an end normal drops that ray but keeps its starting point, so ray
					// index and point index can differ by one.
					if (i == 0 && this.IncludeStartNormal == false)
						continue;

					if (i == NumSection && this.IncludeEndNormal == false)
						continue;

					var preInterpolate = this.ListOfRaysStartingPoints[i];

					// Ray direction is normalized here; the slanted end rays below take their
					// direction as given.
					RayShapeNormalEnhance rayShape = new RayShapeNormalEnhance(this, index++,
						preInterpolate, directionalPointers[i].Current.Direction.Normalize(),
						directionalPointers[i].Current.Length)
					{
						StopsAtFirstHit = true
					};

					// Only the first and last points get neighbours: the previous line at i == 0
					// and the next line at i == NumSection.
					List<int> neighborLinesIndex = ComputeNeigborIndex(i);

					GeometricObjectWithIndex geomIndex = new GeometricObjectWithIndex(rayShape, TriangleMeshType.SlopeMesh, this.LineIndex, neighborLinesIndex);

					tempArray.Add(new RayShapeWithGeomIndex<RayShapeNormalEnhance>(geomIndex, rayShape, directionalPointers[i]));
				}
			}

			if (startPointerDirection != null)
			{
				// so, we have single line geometric object. pose is not important that much.
				var startRay = new RayShapeSlantedEnhance(this,
					RayShapeSlantedEnhance.SlantedPosition.Start,
					this.StartPt,
					startPointerDirection.Current.Direction,
					startPointerDirection.Current.Length)
				{
					StopsAtFirstHit = true
				};

				// The start slanted ray joins this line to the previous line only.
				List<int> connectedIndices = new List<int>() { this.PrevLineIndex };

				var geomIndex1 = new GeometricObjectWithIndex(startRay, TriangleMeshType.SlopeMesh, this.LineIndex, connectedIndices);

				startPtrGeomRay = new RayShapeWithGeomIndex<RayShapeSlantedEnhance>(geomIndex1, startRay, startPointerDirection);
			}

			if (endPointerDirection != null)
			{
				var finishRay = new RayShapeSlantedEnhance(this,
					RayShapeSlantedEnhance.SlantedPosition.End,
					this.EndPt,
					endPointerDirection.Current.Direction,
					endPointerDirection.Current.Length)
				{
					StopsAtFirstHit = true
				};

				// The end slanted ray joins this line to the next line only.
				List<int> connectedIndices = new List<int>() { this.NextLineIndex };
				var geomIndex2 = new GeometricObjectWithIndex(finishRay, TriangleMeshType.SlopeMesh, this.LineIndex, connectedIndices);

				endPtrGeomRay = new RayShapeWithGeomIndex<RayShapeSlantedEnhance>(geomIndex2, finishRay, endPointerDirection);
			}

			AlLRayGeometryGroups = new RayGeometryGroup(tempArray, startPtrGeomRay, endPtrGeomRay);
		}

		/// <summary>
		/// Interior points return an empty list; with NumSection 0 the single point gets both
		/// previous and next line indices.
		/// </summary>
		private List<int> ComputeNeigborIndex(int i)
		{
			List<int> neighbor = new List<int>();

			// Note that the neighbor line is abstract view of you neighbor. Therefore neighbor line of edge lines are their neighbor wall and the wall's
			// neighbors are line points.


			if (i == 0)
			{
				neighbor.Add(this.PrevLineIndex);
			}

			if (i == NumSection)
			{
				neighbor.Add(this.NextLineIndex);
			}

			return neighbor;
		}

		/// <summary>
		/// Pairs the visited points with the platform line indices they belong to.
		/// </summary>
		public class	VallyLineInfo
		{
			public List<Geometry.Point3D> PastVisitedPoints;
			public List<int> PlatformLineIndex;

			public VallyLineInfo(List<Geometry.Point3D> pastVisitedPoint, List<int> platformLineIndex)
			{
				PastVisitedPoints = pastVisitedPoint;
				PlatformLineIndex = platformLineIndex;
			}
		}
	}
}
