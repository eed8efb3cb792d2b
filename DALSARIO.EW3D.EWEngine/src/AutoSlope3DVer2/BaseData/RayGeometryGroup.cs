/*
 * Holds the rays of one plane: a list of normal rays plus an optional slanted ray at each end,
 * each paired with the PointersDirection that supplies its segments. MoveNextFront advances every
 * pointer and re-seats its ray so that the next segment starts where the previous one ended. The
 * position helpers read world-space start and end points from each geometric object's pose and ray
 * shape. Reset rewinds only the pointers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DigitalRune.Geometry;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData
{
	internal class RayGeometryGroup
	{
		public List<RayShapeWithGeomIndex<RayShapeNormalEnhance>>  RayGeomObjects { get; private set; }

		public RayShapeWithGeomIndex<RayShapeSlantedEnhance> StartSlantedGeomRay { get; private set; }

		public RayShapeWithGeomIndex<RayShapeSlantedEnhance> EndSlantedGeomRay { get; private set; }

		public RayGeometryGroup(List<RayShapeWithGeomIndex<RayShapeNormalEnhance>> rayGeomObjects,
			RayShapeWithGeomIndex<RayShapeSlantedEnhance> startSlantedGeomRay,
			RayShapeWithGeomIndex<RayShapeSlantedEnhance> endSlantedGeomRay)
		{
			this.RayGeomObjects = rayGeomObjects;
			this.StartSlantedGeomRay = startSlantedGeomRay;
			this.EndSlantedGeomRay = endSlantedGeomRay;
		}

		public DALSARIO.Geometry.Point3D StartPosition(int rayIndex)
		{
			return StartPosition(RayGeomObjects[rayIndex].GeometricalObject);
		}

		/// <summary>
		/// The slanted accessors expect the matching slanted ray to be present, although the
		/// constructor accepts null for either one.
		/// </summary>
		public DALSARIO.Geometry.Point3D EndPositionStartSlantedVector()
		{
			return EndPosition(this.StartSlantedGeomRay.GeometricalObject);
		}


		public DALSARIO.Geometry.Point3D StartPositionStartSlantedVector()
		{
			return StartPosition(this.StartSlantedGeomRay.GeometricalObject);
		}


		public DALSARIO.Geometry.Point3D StartPositionEndSlantedVector()
		{
			return StartPosition(this.EndSlantedGeomRay.GeometricalObject);
		}

		public DALSARIO.Geometry.Point3D EndPositionEndSlantedVector()
		{
			return EndPosition(this.EndSlantedGeomRay.GeometricalObject);
		}

		public DALSARIO.Geometry.Point3D EndPosition(int rayIndex)
		{
			return EndPosition(RayGeomObjects[rayIndex].GeometricalObject);
		}

		public static DALSARIO.Geometry.Point3D StartPosition(IGeometricObject geometricObject)
		{
			// The world start is the pose position plus the ray's StartPtD offset. A shape that
			// does not derive from RayShapeEnhance makes this cast throw.
			var rayShape = (RayShapeEnhance)geometricObject.Shape;
			return StupidConvertor.Convert(geometricObject.Pose.Position) + rayShape.StartPtD;
		}

		public void Reset()
		{
			// Only the pointer cursors are rewound; each ray keeps its last start, direction and
			// length until its next Update.
			if (RayGeomObjects != null)
			{
				for (int i = 0; i < RayGeomObjects.Count; i++)
				{
					RayGeomObjects[i].PtrDirection.Reset();
				}
			}
			this.StartSlantedGeomRay?.PtrDirection.Reset();
			this.EndSlantedGeomRay?.PtrDirection.Reset();
		}

		static void UpdateRays<T>(RayShapeWithGeomIndex<T> rayShapeWithGeomIndex) where T : RayShapeEnhance
		{
			if (rayShapeWithGeomIndex != null)
			{
				// The end point must be read before Update, because Update overwrites StartPtD,
				// DirectionD and LengthD. For example, with an identity pose, start (0,0,0),
				// direction (0,0,1) and length 2 give a new start of (0,0,2).
				DALSARIO.Geometry.Point3D newPt = RayGeometryGroup.EndPosition(rayShapeWithGeomIndex.GeometricalObject);

				rayShapeWithGeomIndex.RayShapeObject.Update(rayShapeWithGeomIndex.PtrDirection.Current, newPt);
			}
		}

		public static DALSARIO.Geometry.Point3D EndPosition(IGeometricObject geometryObject)
		{
			var rayShape = (RayShapeEnhance)geometryObject.Shape;
			// While the ray keeps going, its end is computed from start, length and direction;
			// once it has stopped, the stored EndRayWorldCoordinate is returned instead.
			if (rayShape.ShouldContinue)
			{
				// length is getting bigger.
				return StupidConvertor.Convert(geometryObject.Pose.Position) + rayShape.StartPtD + rayShape.LengthD * rayShape.DirectionD;
			}

			return rayShape.EndRayWorldCoordinate;
		}

		public void MoveNextFront()
		{
			if (RayGeomObjects != null)
			{
				for (int i = 0; i < RayGeomObjects.Count; ++i)
				{
					var rayShapeWithGeomIndex = RayGeomObjects[i];
					// The pointer advances first so that Update takes the next segment's direction
					// and length, chained onto the previous segment's end.
					rayShapeWithGeomIndex.PtrDirection.MoveNext();
					UpdateRays<RayShapeNormalEnhance>(rayShapeWithGeomIndex);
				}
			}
			if (this.StartSlantedGeomRay != null)
			{
				this.StartSlantedGeomRay.PtrDirection.MoveNext();
				UpdateRays<RayShapeSlantedEnhance>(this.StartSlantedGeomRay);
			}
			if (this.EndSlantedGeomRay != null)
			{
				this.EndSlantedGeomRay.PtrDirection.MoveNext();
				UpdateRays<RayShapeSlantedEnhance>(this.EndSlantedGeomRay);
			}
		}
	}
}
