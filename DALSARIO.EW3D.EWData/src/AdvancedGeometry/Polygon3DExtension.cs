/*
 * Turns planar polygons into triangles using Eyeshot meshing. A 3D polygon is first checked for
 * degeneracy and near-zero projected area, then flattened to a 2D view by Polygon3DOrthonomal,
 * triangulated at Z = 0 with Mesh.CreatePlanar, and each triangle vertex is mapped back to 3D. The
 * same Polygon3DOrthonomal instance carries the projection between the flattening and the mapping
 * back. A 2D PolygonD is triangulated directly by ear clipping, with no holes. The static
 * constructor unlocks the Eyeshot geometry library before any member runs.
 */
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Triangulation;
using devDept.Geometry;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using Point3D = devDept.Geometry.Point3D;

namespace DALSARIO.EW3D.EWData.AdvancedGeometry {
	public static class Polygon3DExtension {
		static Polygon3DExtension() {
			devDept.Geometry.UtilityEx.Unlock("EYESHOT-LICENSE-KEY-PLACEHOLDER");
		}

		private static bool IsWithinRange(Point3D pt) {
			if (pt.Z > 5807 && pt.Z < 5808) {
				return true;
			}
			return false;
		}


		/// <summary>
		/// Returns an empty list, not null, for degenerate or near-zero-area input, so callers can
		/// always iterate the result. Example: a square of side 1e-5 has a plane-view area of
		/// 1e-10, which is below 1e-08, so it yields no triangles.
		/// </summary>
		private static List<Plane3D> Triangulate2(this Polygon3D polygon3D) {
			Polygon3DOrthonomal polyNormal = new Polygon3DOrthonomal(polygon3D);
			if (polyNormal.IsDegenerated()) { //The Polygon3D with zero area, shall be removed
				return new List<Plane3D>();
			}
			PolygonD planeView = polyNormal.FindOrthornomalPoly();
			if (Math.Abs(planeView.Area) < 1e-08)
				return new List<Plane3D>();
			// Z is set to 0 because the plane view is two-dimensional; the real position of each
			// vertex is restored after meshing.
			var pt3d = planeView.Select(pt => new Point3D(pt.X, pt.Y, 0)).ToList();

			// Repeats the first point so the outline passed to Mesh.CreatePlanar is closed.
			pt3d.Add(pt3d[0]);
			Mesh mesh = Mesh.CreatePlanar(pt3d);
			List<Plane3D> triangleList = new List<Plane3D>();
			foreach (var tri in mesh.Triangles) {
				Point3D p1 = mesh.Vertices[tri.V1];
				Point3D p2 = mesh.Vertices[tri.V2];
				Point3D p3 = mesh.Vertices[tri.V3];
				// Only X and Y of the mesh vertices are used, since the mesh was built flat, and
				// RecoverPtInOriginalSpace turns them back into points of the original polygon's
				// space.
				var truept1 = polyNormal.RecoverPtInOriginalSpace(new PointD(p1.X, p1.Y));
				var truept2 = polyNormal.RecoverPtInOriginalSpace(new PointD(p2.X, p2.Y));
				var truept3 = polyNormal.RecoverPtInOriginalSpace(new PointD(p3.X, p3.Y));

				Plane3D eTriangle = new Plane3D(new DALSARIO.Geometry.Point3D(truept1.X, truept1.Y, truept1.Z),
						new DALSARIO.Geometry.Point3D(truept2.X, truept2.Y, truept2.Z),
						new DALSARIO.Geometry.Point3D(truept3.X, truept3.Y, truept3.Z)
				);
				triangleList.Add(eTriangle);
			}
			var totalArea = triangleList.Sum(pl => pl.Area());
			var floatArea = polygon3D.Area();

			return triangleList;
		}
		/// <summary>
		/// Triangulate the Polygon3D
		/// </summary>
		/// <returns></returns>
		public static List<Plane3D> Triangulate(this Polygon3D polygon3D) {
			// The public 3D entry point always takes the projection-based path.
			return Polygon3DExtension.Triangulate2(polygon3D);
		}

		private static List<Plane3D> Triangulate1(Polygon3D polygon3D) {
			var listPoint3DNonDistinct = polygon3D.Distinct(new Point3DEqualityComparer(roundNumber: 8));
			if (listPoint3DNonDistinct.Count() < 3) {
				return new List<Plane3D>();
			}

			var pt3d = listPoint3DNonDistinct.Select(pt => new Point3D(pt.X, pt.Y, pt.Z)).ToList();

			pt3d.Add(pt3d[0]);
			Mesh mesh = Mesh.CreatePlanar(pt3d);
			List<Plane3D> triangleList = new List<Plane3D>();
			foreach (var tri in mesh.Triangles) {
				var p1 = mesh.Vertices[tri.V1];
				var p2 = mesh.Vertices[tri.V2];
				var p3 = mesh.Vertices[tri.V3];
				Plane3D eTriangle = new Plane3D(new DALSARIO.Geometry.Point3D(p1.X, p1.Y, p1.Z),
						new DALSARIO.Geometry.Point3D(p2.X, p2.Y, p2.Z),
						new DALSARIO.Geometry.Point3D(p3.X, p3.Y, p3.Z));
				triangleList.Add(eTriangle);
			}
			return triangleList;

		}

		/// <summary>
		/// Triangulate the polygon
		/// </summary>
		/// <param name="polygonD"></param>
		/// <returns></returns>
		public static List<PolygonD> Triangulate(this PolygonD polygonD) {
			// The hole list stays empty, so the outline is triangulated as one solid region.
			List<List<devDept.Geometry.Point2D>> polyHoleList = new List<List<Point2D>>();
			// Copies the polygon's points, appends the first point again to close the outline, and
			// converts them to Eyeshot Point2D.
			var pt2DList = new List<List<devDept.Geometry.Point2D>>() { new List<PointD>(polygonD.PointList) { polygonD[0] }.Select(pt => new Point2D(pt.X, pt.Y)).ToList() };
			devDept.Eyeshot.Triangulation.EarClipping earClipping =
					new devDept.Eyeshot.Triangulation.EarClipping(new List<Point2D>(pt2DList[0]), new List<IList<Point2D>>(polyHoleList), true);
			// pt2d holds the vertices and triangles holds index triples into pt2d; each triple
			// becomes a three-point PolygonD.
			earClipping.Triangulate(out devDept.Geometry.Point2D[] pt2d, out IndexTriangle[] triangles);

			List<PolygonD> triangleList = new List<PolygonD>();
			for (int i = 0; i < triangles.Length; i++) {
				var p1 = pt2d[triangles[i].V1];
				var p2 = pt2d[triangles[i].V2];
				var p3 = pt2d[triangles[i].V3];
				triangleList.Add(new PolygonD(new PointD[] {
					new PointD(p1.X, p1.Y), new PointD(p2.X, p2.Y), new PointD(p3.X, p3.Y)
				}));
			}
			return triangleList;
		}
	}
}
