using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.Contours
{
    /// <summary>
    /// Splits a mesh with a value at each node along the contour of one level: the parts of the
    /// mesh where the value lies above the level and where it lies below, each merged into
    /// polygons with holes.
    /// </summary>
    public partial class ContourSplitLevelGenerator
    {
        /// <summary>
        /// Each region is paired with the mean value at the corners of its pieces, so a region
        /// above the level has a value above it and a region below one below it.
        /// </summary>
        public IEnumerable<Tuple<PolyHoles, double>> GetContourSplitLevel(List<Element> elements, List<Point3D> nodes, List<double> values, double zLevel)
        {
            var above = new List<(PolygonD Piece, double Mean)>();
            var below = new List<(PolygonD Piece, double Mean)>();
            foreach (var element in elements)
            {
                // Elements of more than three nodes are cut into a fan of triangles.
                for (int k = 1; k + 1 < element.NodeList.Count; k++)
                {
                    var corners = new[] { element[0], element[k], element[k + 1] }
                        .Select(i => (Pt: new PointD(nodes[i].X, nodes[i].Y), Value: values[i])).ToList();
                    AddPiece(above, Clip(corners, zLevel, 1));
                    AddPiece(below, Clip(corners, zLevel, -1));
                }
            }
            return Merge(above).Concat(Merge(below));
        }

        /// <summary>
        /// The part of a triangle where (value - level) has the given sign, cut along the line
        /// where the linearly interpolated value equals the level.
        /// </summary>
        private static List<(PointD Pt, double Value)> Clip(List<(PointD Pt, double Value)> corners, double level, int side)
        {
            var piece = new List<(PointD Pt, double Value)>();
            for (int i = 0; i < corners.Count; i++)
            {
                var a = corners[i];
                var b = corners[(i + 1) % corners.Count];
                double da = side * (a.Value - level), db = side * (b.Value - level);
                if (da >= 0)
                    piece.Add(a);
                if ((da > 0 && db < 0) || (da < 0 && db > 0))
                {
                    double t = da / (da - db);
                    piece.Add((new PointD(a.Pt.X + t * (b.Pt.X - a.Pt.X), a.Pt.Y + t * (b.Pt.Y - a.Pt.Y)), level));
                }
            }
            return piece;
        }

        private static void AddPiece(List<(PolygonD Piece, double Mean)> pieces, List<(PointD Pt, double Value)> piece)
        {
            var polygon = new PolygonD(piece.Select(p => p.Pt).ToList());
            if (piece.Count >= 3 && polygon.Area > Epsilon.Value)
                pieces.Add((polygon.ReturnCounterClockWise(), piece.Average(p => p.Value)));
        }

        private static IEnumerable<Tuple<PolyHoles, double>> Merge(List<(PolygonD Piece, double Mean)> pieces)
        {
            if (pieces.Count == 0)
                return Enumerable.Empty<Tuple<PolyHoles, double>>();
            return CGAPIInteropWrapper.PolygonUnion(pieces.Select(p => p.Piece).ToList())
                .Select(region =>
                {
                    var inside = pieces.Where(p => region.Exterior.Contains(p.Piece.Centroid)).ToList();
                    var mean = (inside.Any() ? inside : pieces).Average(p => p.Mean);
                    return new Tuple<PolyHoles, double>(region, mean);
                });
        }
    }
}
