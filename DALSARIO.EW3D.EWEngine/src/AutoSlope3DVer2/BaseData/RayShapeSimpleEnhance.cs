using System;
using System.Collections.Generic;
using DigitalRune.Geometry;
using DALSARIO.Geometry;
using DigitalRune.Geometry.Shapes;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData
{
	/// <summary>
	/// <para>
	///	It has inside this geometric object, multiple rays are equally spaced over its span.
	///	Span is the difference between the end and start ray vector on a 2D plane.
	///	</para>
	///
	///	<para>
	///	Note that the direction from the start point to the end point should be on an orthogonal line 
	///	in 2D. 
	///	</para>
	///
	///	<para>
	///	We need to have end points for each individual ray in order to determine whether a potential 
	///	colliable thing becomes a collider. The direction of a ray is a normal vector staring from the 
	///	immediatetely under horizontal (X, Y) plane. For each Ray.
	///	Therefore, in order for the ray to be considered two physical lines, the endPoint of a ray should be exactly over its
	///	horizontal (X,Y) position.
	///	</para>
	///
	///	<para>
	///	Because normal direction is predetermined with its own length, when the physical unit length of a ray is recursively 
	///	expanded, eventually, no more immediate termianting points will be found.
	///	</para>
	///
	///	<para>
	///	This object is mutable. We can use the same object to cast the ray to the different direction. Maybe 3+ times. o course.
	///	you can recreate for each time too. It is not immediately clear the reason why one wants to do this. but still. it is possible if you want.
	///	</para>
	///
	///	<para>
	///	Because it inherits RayShape, DigitalRune will query the run time type to figure out the appropriate collision algorithm for this geometric
	///	object instance. The same hold on its children.
	///	This is a primitive type because we can coclude the primitive algorithm can handle the case by the both reason mentioned below.
	///	</para>
	/// </summary>
	internal class RayShapeSimpleEnhance : RayShape
	{
		#region Implementation Details
		/// <summary>
		/// Double-precision copies kept because the base ray stores floats.
		/// </summary>
		private DALSARIO.Geometry.Point3D _startPtD;
		private DALSARIO.Geometry.Point3D _directionD;
		private double _lengthD;
		#endregion Implementation Details

		public RayShapeSimpleEnhance()
		{

		}

		public List<int> ConnectedLineIndex { get; set; }

		/// <summary>
		/// Keeps the start as first given; StartPtD changes on every Update.
		/// </summary>
		public DALSARIO.Geometry.Point3D		RealStartPt { get; private set; }

		/// <summary>
		/// There are two ways to define a point. 
		/// startPt, direction and length information is enough to
		/// determin one point. Later, at later stage,
		/// we can see that for the other ray helper class, 
		/// we can see to support RayInit, so that we can easilly
		/// add other helper class that use this one.
		/// </summary>
		public RayShapeSimpleEnhance(DALSARIO.Geometry.Point3D startPt,
			DALSARIO.Geometry.Point3D direction,
			double length)
			: base(
				DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers.StupidConvertor.Convert(startPt),
				DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers.StupidConvertor.Convert(direction),
				(float)length)
		{
			//We need this for CutFill to find the appropirate ray so that we can say  add 0.00001
			//to check the z difference.
			RealStartPt = startPt;
			this.StartPtD = startPt;
			this.DirectionD = direction;
			this.LengthD = length;
		}

		public bool ShouldContinue { get; set; }


		public DALSARIO.Geometry.Point3D StartPtD
		{
			get => _startPtD;
			set
			{
				_startPtD = value;
				base.Origin = DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers.StupidConvertor.Convert(_startPtD);
			}
		}
		public DALSARIO.Geometry.Point3D DirectionD
		{
			get => _directionD; set
			{
				_directionD = value;
				base.Direction = DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers.StupidConvertor.Convert(_directionD);
			}
		}

		public double LengthD
		{
			get => _lengthD;
			set
			{
				_lengthD = value;
				// Base length is float, so precision is lost; LengthD keeps the double.
				base.Length = (float)LengthD;
			}
		}

		/// <summary>
		/// Last Point. It is just origin + length needs inspection if we are goign to use it
		/// </summary>
		public DALSARIO.Geometry.Point3D         EndPt { get; set; }

		/// <summary>
		/// End of the current segment in double precision, start plus length times direction.
		/// </summary>
		private DALSARIO.Geometry.Point3D tempendpoint()
		{
			return StartPtD + LengthD * DirectionD;
		}

		/// <summary>
		/// The new segment starts at the old end, so this must be called before any other change to
		/// StartPtD, DirectionD or LengthD.
		/// </summary>
		public void Update(DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers.PointerDirection pointerDirection)
		{
			StartPtD = tempendpoint();
			DirectionD = pointerDirection.Direction;
			LengthD = pointerDirection.Length;
			Tag = pointerDirection.Tag;
		}


		public object Tag { get; internal set; }
	}
}
