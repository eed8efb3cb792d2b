/*
 * Represents a polyhedron as one vertex list plus faces that index into it, computes its signed
 * volume and serializes it in binary form. PolyHedronHelper lifts a 2D polygon onto two planes to
 * form a prism between them. Where the planes' intersection line crosses the polygon, it first
 * splits the polygon along that line and labels each piece cut or fill by the sign of its volume.
 * ZStage, Point3DStage and Polygon3DStage carry paired base and comparison heights.
 * PolyHedronResolver groups such polygons into cut and fill sets and sums their plan areas.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.EW3D.EWEngine.PolyHedronCompute
{
    /// <summary>
    /// Polyhedron utilities, Properties: Points, Indices structure for polyhedron, Volume
    /// </summary>
    public class PolyHedron : IMESSerialize
    {
        /// <summary>
        /// Leaves PtList and FaceList null; Deserialize must fill them before Volume or Serialize
        /// is called.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Default constructor for serialization purposes")]
        public PolyHedron()
        {

        }
        /// <summary>
        /// List of points. All the faces index into this points list. This was to ensure the vertices are never duplicated.
        /// </summary>
        public List<Point3D> PtList { get; private set; }
        /// <summary>
        /// Each FaceIndex lists positions in PtList in winding order. That order sets the sign of
        /// the face's share in Volume.
        /// </summary>
        public List<FaceIndex> FaceList { get; private set; }

        public PolyHedron(List<Point3D> ptList, List<FaceIndex> faces)
        {
            PtList = ptList;
            FaceList = faces;
        }

        /// <summary>
        /// All vertices are first shifted by their average C. Each face then contributes the dot
        /// product of its first vertex with its vector area, divided by 3, which equals the
        /// one-sixth formula because the vector area is already half the cross-product sum. The
        /// total is positive when every face winds counterclockwise as seen from outside.
        /// </summary>
        public double Volume()
        {
            /* V = (1.0 / 6.0) * sum over all faces [Dot((P[i] – C), A)]
             * The center point is C, get vector of (P[i] - C) on any point P[i] of the face to A. A is the vector normal to the surface of the face
             */
            Point3D center = PtList.Aggregate(default(Point3D), (a, p) => a + p/PtList.Count);
            List<Point3D> points = PtList.Select(p => p - center).ToList();
            double result = 0;
            for (int i = 0; i < FaceList.Count; i++)
            {
                Point3D p0 = points[FaceList[i].NodeIndex[0]];
                Polygon3D face3D = ConstructFace(FaceList[i], points);
                result += Point3D.Dot(p0, Area2(face3D))/3;
            }

            return result;
        }

        /// <summary>
        /// Gathers the already centred points in the face's index order; an index outside PtList
        /// throws.
        /// </summary>
        static Polygon3D ConstructFace(FaceIndex faceIndex, List<Point3D> points)
        {
            return new Polygon3D(faceIndex.NodeIndex.Select(intIndex => points[intIndex]).ToList());
        }

        /// <summary>Given a list of coordinates (absolute coordinates), return the area.
        /// Essentially wraps updated method that uses relative coordinates</summary>
        private static Point3D Area2(Polygon3D polygon3D)
        {
            // Shifting by the first vertex leaves a closed polygon's vector area unchanged but
            // keeps the cross products small in magnitude.
            return Area(new Polygon3D(polygon3D.Select(pt => pt - polygon3D[0]).ToList()));
        }

        /// <summary>Given a list of coordinates (relative coordinates), return the corresponding area.</summary>
        internal static Point3D Area(Polygon3D polygon3D)
        {
            // Sums the cross products of consecutive vertices, wrapping from the last back to the
            // first, then halves the total. For (0,0,0),(1,0,0),(0,1,0) only the middle pair is
            // nonzero, giving (0,0,1)/2: area 0.5 pointing along +Z.
            var total = Point3D.Empty;
            for (int i = 0; i < polygon3D.Count(); i ++)
            {
                var vi = polygon3D[i];
                var vj = polygon3D[(i + 1) % polygon3D.Count()];
                total += Point3D.Cross(vi, vj);
            }

            return total / 2;
        }

        /// <summary>
        /// Writes the int version 1, then the points, then the faces; Deserialize reads them back
        /// in that order.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            var version = 1;
            writer.Write(version);
            PtList.SerializeWithTypes(writer);
            FaceList.SerializeWithTypes(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            // The version is read only to advance the stream, and its value is not checked.
            reader.ReadInt32();
            PtList = reader.DeserializeListWithTypes<Point3D>();
            FaceList = reader.DeserializeListWithTypes<FaceIndex>();
        }
    }

    public static class PolyHedronHelper
    {
        /// <summary>
        /// Obtain point3d where the normal plane obtains z value.
        /// </summary>
        static Polygon3D GeneratePoly3D(PolygonD poly, Plane3D pl1)
        {
            // Keeps each vertex's XY and order and takes Z from the plane at that XY.
            var polyBottom = new Polygon3D();
            for (int i = 0; i < poly.Count(); i++)
            {
                double z = pl1.GetZ(poly[i]);
                polyBottom.PtList.Add(new Point3D(poly[i].X, poly[i].Y, z));
            }

            return polyBottom;
        }
        /// <summary>
        /// Obtain polyhedron given the polygon and 2 planes
        /// </summary>
        public static PolyHedron GeneratePolyHedron(PolygonD poly, Plane3D pl1, Plane3D pl2)
        {

            // Indices 0..n-1 lie on pl1 and n..2n-1 on pl2. Face 0 runs over the pl1 vertices in
            // polygon order and face 1 over the pl2 vertices reversed, and the side quads are laid
            // out as in the other prism builders. The volume's sign therefore follows the
            // polygon's winding and which plane lies higher.
            var polyBottom = GeneratePoly3D(poly, pl1);
            var polyTop = GeneratePoly3D(poly, pl2);

            var node = new List<Point3D>(polyBottom.PtList);
            node.AddRange(polyTop.PtList);
            var polygonFaces = new List<FaceIndex>();
            var polygonTopSurface = new FaceIndex(Enumerable.Range(0, poly.Count()).ToList());
            polygonFaces.Add(polygonTopSurface);
            var polygonBottomSurface = new FaceIndex(Enumerable.Reverse(Enumerable.Range(poly.Count(), poly.Count())).ToList());
            polygonFaces.Add(polygonBottomSurface);
            for (int i = 0; i < poly.Count(); i++)
            {
                var surfaceFace = new FaceIndex(poly.Count() + i, poly.Count() + (i + 1) % poly.Count(), (i + 1) % poly.Count(), i);
                polygonFaces.Add(surfaceFace);
            }
            return new PolyHedron(node, polygonFaces);
        }

        /// <summary>
        /// Same with the method above, but also handle the difference of 2 planes
        /// </summary>
        public static IEnumerable<PolyHedron> GeneratePolyHedrons(PolygonD poly, Plane3D plane1, Plane3D plane2)
        {
            GeneratePoly3D(poly, plane2);
            Point3D point = default, normal = default;
            // When the planes meet, their intersection line is taken in XY. If it crosses the
            // polygon outline at exactly two points, the polygon is cut along that chord. Each
            // non-empty result gives a prism from its first polygon's exterior, so within each
            // prism one plane stays on the same side of the other. In every other case, such as
            // parallel planes or a line that misses the polygon, the whole polygon becomes one
            // prism.
            if (plane1.Intersect(plane2, out point, out normal))
            {
                Line3D line = new Line3D(point, point + normal);
                List<PointD> intersectPts = poly.Intersect(new LineD(line.StartPoint.X, line.StartPoint.Y, line.EndPoint.X, line.EndPoint.Y), double.Epsilon);
                if (intersectPts.Count() == 2)
                {
                    var clipLine = new LineD(intersectPts[0].X, intersectPts[0].Y, intersectPts[1].X, intersectPts[1].Y);
                    var cutPoly = new CGAPINet.CutPolygon(poly, clipLine);
                    var allPolygons = cutPoly.GetAllPolygons();

                    for (var i = 0; i < allPolygons.Length; i++)
                    {
                        var polygonCollection = allPolygons[i];
                        if (polygonCollection.Count == 0)
                        {
                            continue;
                        }
                        yield return GeneratePolyHedron(polygonCollection.First().Exterior, plane1, plane2);
                    }

                    // Ends the sequence so the unsplit polygon is not also returned after its
                    // pieces.
                    yield break;
                }
            }

            yield return GeneratePolyHedron(poly, plane1, plane2);

        }

        /// <summary>
        /// Convert List of Polygons to List of cut polyhedra. By calculating the volume of the polyhedra. It can be used to determine if it is cut or fill.
        /// </summary>
        public static IEnumerable<KeyValuePair<CutPolyhedra, double>> GenerateCutPolyhedra(Plane3D comparisonSurface, Plane3D baseFace, PolygonD overlapFace)
        {
            // comparisonSurface is passed as the first plane, so its vertices form face 0. A
            // positive volume is labelled FillType, and zero or negative is CutType. The volume
            // stays signed here, unlike the absolute values in the other builders.
            foreach (var polyhedra in GeneratePolyHedrons(overlapFace, comparisonSurface, baseFace))
            {
                var vol = polyhedra.Volume();
                var cutPolyHedron = new CutPolyhedra();
                cutPolyHedron.CutOrFill = vol > 0 ? PlatFormCondition.FillType : PlatFormCondition.CutType;
                cutPolyHedron.PolyFace = polyhedra.FaceList;
                cutPolyHedron.PointList = polyhedra.PtList;
                yield return new KeyValuePair<CutPolyhedra, double>(cutPolyHedron, vol);
            }
        }
    }

    /// <summary>
    /// Difference is base minus comparison; base 10 and comparison 7 give 3.
    /// </summary>
    public readonly struct ZStage
    {
        public readonly double BaseSurface;
        public readonly double ComparisonSurface;
        public double Difference => BaseSurface - ComparisonSurface;

        public ZStage(double baseSurface, double comparisonSurface)
        {
            BaseSurface = baseSurface;
            ComparisonSurface = comparisonSurface;
        }
    }

    public class Point3DStage
    {
        public double X { get; }
        public double Y { get; }
        public ZStage Z { get; }


        /// <summary>
        /// Replaces the heights with their difference, so a polygon built from these points traces
        /// the thickness between the two surfaces.
        /// </summary>
        public Point3D ToPoint3DDiff => new Point3D(X, Y, Z.Difference);

        public PointD ToPointD()
        {
            return new PointD(X, Y);
        }

        public Point3DStage(double x, double y, double zBase, double zComparison) : this(x, y, new ZStage(zBase, zComparison))
        {
        }

        public Point3DStage(double x, double y, ZStage z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public class Polygon3DStage
    {
        public List<Point3DStage> Points { get; }

        /// <summary>
        /// Drops both heights, keeping only the plan outline used for area.
        /// </summary>
        public PolygonD ToPolygonD => new PolygonD(Points.Select(pt => pt.ToPointD()).ToList());

        public Polygon3D ToPolygon3DDiff => new Polygon3D(Points.Select(pt => pt.ToPoint3DDiff).ToList());

        public Polygon3DStage(List<Point3DStage> points)
        {
            Points = points;
        }
    }

    /// <summary>
    /// Holds polygons already sorted into cut and fill sets; the areas are taken from each
    /// polygon's 2D outline, not its 3D surface.
    /// </summary>
    public class PolyHedronResolver
    {
        public List<Polygon3DStage> CutPolygons { get; }
        public List<Polygon3DStage> FillPolygons { get; }

        public double CutArea => CutPolygons.Sum(poly => poly.ToPolygonD.Area);
        public double FillArea => FillPolygons.Sum(poly => poly.ToPolygonD.Area);
        public double TotalArea => CutArea + FillArea;
        public IEnumerable<Polygon3DStage> AllPolygons => CutPolygons.Concat(FillPolygons);

        public PolyHedronResolver(List<Polygon3DStage> cutPolygons, List<Polygon3DStage> fillPolygons)
        {
            CutPolygons = cutPolygons;
            FillPolygons = fillPolygons;
        }
    }
}
