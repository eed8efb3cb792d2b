using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Geometry.Meshes;
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData
{
	/// <summary>
	/// For simplicity, let's allow this class to gather all necessary information for the caller from the outside. If some information is not available yet, the information can not be gathered from this place. The caller should pass the information to this class later on.
	/// </summary>
	internal abstract class RayShapeEnhance : RayShape
	{
		#region Implementation Details
		/// <summary>
		/// Double-precision mirrors of the float values held by the base RayShape.
		/// </summary>
		private DALSARIO.Geometry.Point3D _startPtD;
		private DALSARIO.Geometry.Point3D _directionD;
		private double _lengthD;
		#endregion Implementation Details

		/// <summary>
		/// Starts true; once false, EndPosition returns EndRayWorldCoordinate and Update stops
		/// recording points.
		/// </summary>
		public bool ShouldContinue { get; set; }

		/// <summary>
		/// A property indicating the inside out of the boundary. Not necessarily be a mutlieple of 3.
		/// </summary>
		public TriangleMeshType PtIntersectType { get; set; }

		/// <summary>
		/// Either IntersectedIndex or IntersectedObject should be used. not both.
		/// </summary>
		public IGeometricObject		IntersectedObject { get; set; }

		/// <summary>
		/// World Coordinates point, to detect more intersection point if needed.
		/// There are two possibility this is going to hold if present at all.
		/// 1. Start -> Intersect around the end wall side.
		/// 2. End -> Intersect aroudn the start wall side.
		/// 
		/// It cannot be case 1 or 2 but at the same time.
		/// See the function ConstructOuterLines(int slopePlaneIndex, List<List<string>> dirList) for more information.
		/// </summary>
		public DALSARIO.Geometry.Point3D		EndRayWorldCoordinate { get; set; }

		/// <summary>
		///	Reference until where you come from.
		/// </summary>
		public CompositePlane			CompositePlaneRef { get; private set; }

		/// <summary>
		/// Starts with the original start point and grows by one point per Update while the ray
		/// continues.
		/// </summary>
		public	List<DALSARIO.Geometry.Point3D>	PastVisitedPoints { get; set; }

		public DALSARIO.Geometry.Point3D	    	StartPtD
		{
			get => _startPtD;
			set
			{
				_startPtD = value;
				base.Origin = StupidConvertor.Convert(_startPtD);
			}
		}
		public DALSARIO.Geometry.Point3D			DirectionD
		{
			get => _directionD; set
			{
				_directionD = value;
				base.Direction = StupidConvertor.Convert(_directionD);
			}
		}

		public double LengthD
		{
			get => _lengthD;
			set
			{
				_lengthD = value;
				base.Length = (float)LengthD;
			}
		}

		/// <summary>
		/// Since I am going to abuse Ray shape start point a lot,
		/// this is utility member.
		/// </summary>
		public DALSARIO.Geometry.Point3D RealStartPt { get; private set; }

		protected RayShapeEnhance()
		{
			ShouldContinue = true;
			PastVisitedPoints = new List<Point3D>();
			PtIntersectType = TriangleMeshType.Unknown;
		}

		protected RayShapeEnhance(CompositePlane compositePlane, DALSARIO.Geometry.Point3D startPt, DALSARIO.Geometry.Point3D direction, double length)
			: base(
				StupidConvertor.Convert(startPt),
				StupidConvertor.Convert(direction),
				(float)length)
		{
			//We need this for CutFill to find the appropirate ray so that we can say  add 0.00001
			//to check the z difference.
			RealStartPt = startPt;
			// LengthD is assigned before StartPtD and DirectionD, so the base float fields are all
			// rewritten from the double values.
			LengthD = length;

			this.StartPtD = startPt;
			this.DirectionD = direction;

			this.CompositePlaneRef = compositePlane;
			ShouldContinue = true;

			this.PastVisitedPoints = new List<Point3D>();
			this.PastVisitedPoints.Add(startPt);
			PtIntersectType = TriangleMeshType.Unknown;
		}

		/// <summary>
		/// Because we cannot redefine the base classes' property, so here we are allow to do the same for this class.
		/// </summary>
		/// <param name="pointerDirection"></param>
		/// <param name="startPoint"></param>
		public void Update(PointerDirection pointerDirection, DALSARIO.Geometry.Point3D startPoint)
		{
			StartPtD = startPoint;
			DirectionD = pointerDirection.Direction;
			LengthD = pointerDirection.Length;
			Tag = pointerDirection.Tag;

			// Stopped rays still take the new values but stop adding to the visited points.
			if (ShouldContinue)
			{
				this.PastVisitedPoints.Add(startPoint);
			}
		}

		public object Tag { get; internal set; }
	}

	internal class RayShapeNormalEnhance : RayShapeEnhance
	{
		public RayShapeNormalEnhance(CompositePlane compositePlane,
			int rayPlaneIndex,
			DALSARIO.Geometry.Point3D startPt,
			DALSARIO.Geometry.Point3D direction,
			double length) : base(compositePlane, startPt, direction, length)
		{
			this.RayInPlaneIndex = rayPlaneIndex;
		}

		public int	RayInPlaneIndex { get; set; }
		/// <summary>
		/// Returns -1 for the first ray in the plane.
		/// </summary>
		public int PreviousRayIndex
		{
			get
			{
				if (this.RayInPlaneIndex == 0) return -1;
				return this.RayInPlaneIndex - 1;
			}
		}

		public int NextRayIndex
		{
			get
			{
				// Returns -1 for the last ray; reads the plane's current group, so it throws
				// before that group exists.
				if (this.RayInPlaneIndex == CompositePlaneRef.AlLRayGeometryGroups.RayGeomObjects.Count - 1) return -1;
				return this.RayInPlaneIndex + 1;
			}
		}
	}
}
