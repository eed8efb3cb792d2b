/*
 * Extension methods that copy coordinates between the DALSARIO geometry types and the VectorDraw
 * geometry types, one point or one collection at a time. Each collection overload creates a new
 * target collection and adds one converted item per source item, in source order. Two-dimensional
 * sources get a z of 0 when they become VectorDraw points, vertices or vectors, and conversions to
 * PointD drop z. The polygon and rectangle overloads call the point overloads, so every conversion
 * maps coordinates the same way.
 */
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Geometry;

namespace DALSARIO.VectorDrawUtilities.Convertor
{
	public static class GeometryConvert
	{
		public static DALSARIO.Geometry.Point3D FromValue(this gPoint gp) => new DALSARIO.Geometry.Point3D(gp.x, gp.y, gp.z);


		public static gPoint ToGPoint(this DALSARIO.Geometry.Point3D point) => new gPoint(point.X, point.Y, point.Z);
		/// <summary>
		/// Gives the same result as ToGPoints on a Point3D list. A null list throws when the
		/// foreach begins.
		/// </summary>
		public static gPoints ToGPoint(this List<DALSARIO.Geometry.Point3D> points)
		{
			gPoints ret = new gPoints();

			foreach( var p in points )
			{
				ret.Add(new gPoint(p.X, p.Y, p.Z));
			}

			return ret;
		}


		public static DALSARIO.Geometry.PointD ToPointD(this gPoint pt) => new DALSARIO.Geometry.PointD(pt.x, pt.y);
		public static DALSARIO.Geometry.Point3D ToPoint3D(this gPoint pt) => new DALSARIO.Geometry.Point3D(pt.x, pt.y, pt.z);
		/// <summary>
		/// Only the first two entries are read. An array with fewer than two entries throws
		/// IndexOutOfRangeException.
		/// </summary>
		public static DALSARIO.Geometry.PointD FromValue2D(this double[] obj) => new DALSARIO.Geometry.PointD(obj[0], obj[1]);
		public static DALSARIO.Geometry.PointD FromValue2D(this gPoint obj) => new DALSARIO.Geometry.PointD(obj.x, obj.y);


		public static gPoints ToGPoints(this List<DALSARIO.Geometry.PointD> points)
		{
			gPoints ret = new gPoints();

			foreach( var p in points )
			{
				// z is fixed at 0, so the PointD (3, 4) becomes the gPoint (3, 4, 0).
				ret.Add(new gPoint(p.X, p.Y, 0));
			}

			return ret;
		}


		public static gPoints ToGPoints(this List<DALSARIO.Geometry.Point3D> points)
		{
			gPoints ret = new gPoints();

			foreach( var p in points )
			{
				ret.Add(new gPoint(p.X, p.Y, p.Z));
			}

			return ret;
		}


		public static Vertex ToVertex(this DALSARIO.Geometry.Point3D point) => new Vertex(point.X, point.Y, point.Z);
		public static Vertex ToVertex(this DALSARIO.Geometry.PointD point) => new Vertex(point.X, point.Y, 0);
		public static Vertexes ToVertex(this DALSARIO.Geometry.PointD[] point)
		{
			Vertexes ret = new Vertexes();
			foreach( var p in point )
			{
				ret.Add(new Vertex(p.X, p.Y, 0));
			}
			return ret;
		}
		/// <summary>
		/// Copies the list to an array and calls the array overload, so a list and an array holding
		/// the same points give the same Vertexes.
		/// </summary>
		public static Vertexes ToVertex(this IList<DALSARIO.Geometry.PointD> point) => point.ToArray().ToVertex();
		public static Vertexes ToVertex(this DALSARIO.Geometry.Point3D[] point)
		{
			Vertexes ret = new Vertexes();
			foreach( var p in point )
			{
				ret.Add(new Vertex(p.X, p.Y, p.Z));
			}
			return ret;
		}
		public static Vertexes ToVertex(this IList<DALSARIO.Geometry.Point3D> point) => point.ToArray().ToVertex();

		public static DALSARIO.Geometry.Point3D FromVertex(this Vertex vertex) => new DALSARIO.Geometry.Point3D(vertex.x, vertex.y, vertex.z);
		/// <summary>
		/// Each item is cast with as before FromVertex reads its coordinates, so every item in the
		/// collection must be a Vertex.
		/// </summary>
		public static List<DALSARIO.Geometry.Point3D> ToPoint3D(this Vertexes vertexes) => (from t in vertexes.Cast<object>() select (t as Vertex).FromVertex()).ToList();


		public static Vertex ToValue(this DALSARIO.Geometry.Point3D point) => new Vertex(point.X, point.Y, point.Z);
		/// <summary>
		/// Copies the array to a list and calls the list overload. The result equals ToVertex on
		/// the same points.
		/// </summary>
		public static Vertexes ToValue(this DALSARIO.Geometry.Point3D[] ptList) => ptList.ToList().ToValue();
		public static Vertexes ToValue(this List<DALSARIO.Geometry.Point3D> ptList)
		{
			Vertexes ret = new Vertexes();

			foreach( var pt in ptList )
				ret.Add(pt.ToValue());

			return ret;
		}


		public static gPoint ToGPoint(this DALSARIO.Geometry.PointD point) => new gPoint(point.X, point.Y, 0);
		public static Vector ToVector(this DALSARIO.Geometry.Point3D point) => new Vector(point.X, point.Y, point.Z);
		public static Vector ToVector(this DALSARIO.Geometry.PointD point) => new Vector(point.X, point.Y, 0);

		public static gTriangles ToGTriangles(this List<DALSARIO.Geometry.Plane3D> triangleList)
		{
			gTriangles ret = new gTriangles();

			foreach (var triangle in triangleList)
			{
				ret.AddItem(new gTriangle(triangle.Pt1.ToGPoint(), triangle.Pt2.ToGPoint(), triangle.Pt3.ToGPoint()));
			}

			return ret;
		}


		/// <summary>
		/// The closing-point rule of ToPolygon3D also applies here, because this method builds a
		/// Polygon3D first and then casts it.
		/// </summary>
		public static DALSARIO.Geometry.PolygonD ToPolygonD(this gPoints gPoints)
		{
			return (DALSARIO.Geometry.PolygonD)gPoints.ToPolygon3D();
		}


		public static DALSARIO.Geometry.Polygon3D ToPolygon3D(this gPoints gPoints)
		{
			DALSARIO.Geometry.Polygon3D newPoly = new DALSARIO.Geometry.Polygon3D();

			// Only the final point is compared with the first one. For A, B, C, A the result is A,
			// B, C. A point repeated in the middle is kept.
			for( int i = 0; i < gPoints.Count; i++ )
			{
				if( i == gPoints.Count - 1 && gPoints[i] == gPoints[0] ) // If the last point is the same as the first one, don't include it
                    continue;

				newPoly.PtList.Add(gPoints[i].ToPoint3D());
			}

			return newPoly;
		}


		public static gPoints ToGPoints(this DALSARIO.Geometry.Polygon3D poly)
		{
			return poly.PtList.ToGPoints();
		}


		public static gPoints ToGPoints(this DALSARIO.Geometry.PolygonD poly)
		{
			return poly.PointList.ToGPoints();
		}


		public static Vertexes ToVertex(this DALSARIO.Geometry.PolygonD poly)
		{
			return poly.PointList.ToVertex();
		}


		public static Box ToBox(this DALSARIO.Geometry.RectangleD rect)
		{
			// Only the two corners BotLeft and TopRight are passed, and each goes through the
			// PointD overload, so the box lies at z 0.
			return new Box(rect.BotLeft.ToGPoint(), rect.TopRight.ToGPoint());
		}


		public static DALSARIO.Geometry.RectangleD ToRect(this Box box)
		{
			// RectangleD is built from a corner plus the box's width and height, while ToBox
			// passes two corners.
			return new DALSARIO.Geometry.RectangleD(box.Left, box.Bottom, box.Width, box.Height);
		}
	}
}
