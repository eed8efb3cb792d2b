/*
 * Builds one composite collision shape from a 3D polygon. Each of its polylines becomes a box
 * child, made by LineToBox from the given box size, Z range and offset condition, and the polygon
 * itself is then added as one more child face. Every constructor passes its arguments on to the
 * Polygon3D one, and uses OffsetLeft when no condition is given.
 */
using System.Collections.Generic;
using System.Linq;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Shapes;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData
{
	internal class OpenPolyBoxShape : CompositeShape
	{
		public double BoxSize { get; private set; }

		public double MaxZ { get; private set; }

		public double MinZ { get; private set; }

		public Polygon3D Point3Ds { get; private set; }
		public OpenPolyBoxShape(double boxSize, double maxZ, double minZ, params Point3D[] point3Ds) 
			: this(boxSize, maxZ, minZ, 
					LineToBox.EnumCondition.OffsetLeft, point3Ds.ToList())
		{

		}

		public OpenPolyBoxShape(double boxSize, double maxZ, double minZ, LineToBox.EnumCondition enumCondition,
					params Point3D[] point3Ds)
			: this(boxSize, maxZ, minZ, enumCondition, point3Ds.ToList())
		{

		}


		public OpenPolyBoxShape(double boxSize, double maxZ, double minZ, 
								LineToBox.EnumCondition enumCondition, List<Point3D> points) : 
									this(boxSize, maxZ, minZ, enumCondition, new Polygon3D(points))
		{

		}

		public OpenPolyBoxShape(double boxSize, double maxZ, double minZ, LineToBox.EnumCondition enumCondition, Polygon3D polygon3D)
		{
			BoxSize = boxSize;
			MaxZ = maxZ;
			MinZ = minZ;
			Point3Ds = polygon3D;

			var lineToBox = new LineToBox(boxSize, maxZ, minZ);

			for (int i = 0; i < Point3Ds.GetPolyLines().Count; ++i)
			{
				var p = lineToBox.GenerateBoxGeometryShape((LineD)Point3Ds.GetPolyLines()[i], enumCondition);
				this.Children.Add(p);
			}

			// The face child is added after all the boxes, so children 0 to n-1 match the
			// polylines by index and the last child is the face.
			var t = Algorithms.GeometryHelper.ConvertPoly3DFace(polygon3D);
			this.Children.Add(t);
		}

		public OpenPolyBoxShape(double boxSize, double maxZ, double minZ, Polygon3D polygon3D) 
			: this(boxSize, maxZ, minZ, LineToBox.EnumCondition.OffsetLeft, polygon3D)
		{
		}
	}
}
