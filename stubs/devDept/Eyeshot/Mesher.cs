// Stand-in for devDept Eyeshot's quality mesher (devDept.Eyeshot.Triangulation.Mesher): a region
// (an outer curve less its hole curves) is filled with triangles about the given element size.
// The boundary is divided to that size, a grid of that spacing fills the inside, and
// NetTopologySuite's conforming Delaunay triangulation joins them, keeping the boundary.
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using NetTopologySuite.Algorithm;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate;

namespace devDept.Eyeshot.Triangulation
{
    public class Mesher
    {
        private readonly ICurve _outer;
        private readonly IList<ICurve> _holes;
        private readonly double _elementSize;

        public Mesher(ICurve outer, IList<ICurve> holes, double elementSize)
        {
            _outer = outer;
            _holes = holes ?? new List<ICurve>();
            _elementSize = elementSize;
        }

        /// <summary>
        /// Vertices (z = 0) and counter-clockwise triangles indexing them.
        /// </summary>
        public void Triangulate(out Point3D[] vertices, out IndexTriangle[] triangles)
        {
            var factory = new GeometryFactory();
            var shell = Ring(factory, _outer);
            var holes = _holes.Select(h => Ring(factory, h)).ToArray();
            var region = factory.CreatePolygon(shell, holes);
            var rings = new[] { shell }.Concat(holes).ToList();

            var sites = new List<Coordinate>();
            foreach (var ring in rings)
            {
                sites.AddRange(Divide(ring.Coordinates));
            }
            var boundary = factory.CreateMultiLineString(rings.Select(r => factory.CreateLineString(r.Coordinates)).ToArray());
            var env = region.EnvelopeInternal;
            double step = _elementSize > 0 ? Math.Max(_elementSize, Math.Sqrt(env.Area / 1e6)) : double.PositiveInfinity;
            for (double x = env.MinX + step / 2; x < env.MaxX; x += step)
            {
                for (double y = env.MinY + step / 2; y < env.MaxY; y += step)
                {
                    var point = factory.CreatePoint(new Coordinate(x, y));
                    if (region.Contains(point) && boundary.Distance(point) > step / 2)
                    {
                        sites.Add(point.Coordinate);
                    }
                }
            }

            var builder = new ConformingDelaunayTriangulationBuilder
            {
                Constraints = boundary,
                Tolerance = 1e-9 * Math.Max(env.Width, env.Height)
            };
            builder.SetSites(factory.CreateMultiPointFromCoords(sites.ToArray()));
            var pieces = builder.GetTriangles(factory);

            var index = new Dictionary<Coordinate, int>();
            var points = new List<Point3D>();
            var result = new List<IndexTriangle>();
            for (int i = 0; i < pieces.NumGeometries; i++)
            {
                var triangle = (Polygon)pieces.GetGeometryN(i);
                if (!region.Contains(triangle.InteriorPoint))
                {
                    continue;
                }
                var corners = triangle.Shell.Coordinates.Take(3).ToArray();
                if (Orientation.Index(corners[0], corners[1], corners[2]) == OrientationIndex.Clockwise)
                {
                    corners = new[] { corners[0], corners[2], corners[1] };
                }
                var ids = corners.Select(c =>
                {
                    if (!index.TryGetValue(c, out int id))
                    {
                        index[c] = id = points.Count;
                        points.Add(new Point3D(c.X, c.Y, 0));
                    }
                    return id;
                }).ToArray();
                result.Add(new IndexTriangle(ids[0], ids[1], ids[2]));
            }
            vertices = points.ToArray();
            triangles = result.ToArray();
        }

        private static LinearRing Ring(GeometryFactory factory, ICurve curve)
        {
            var coordinates = curve.Vertices.Select(p => new Coordinate(p.X, p.Y)).ToList();
            if (!coordinates[0].Equals2D(coordinates[coordinates.Count - 1]))
            {
                coordinates.Add(coordinates[0]);
            }
            return factory.CreateLinearRing(coordinates.ToArray());
        }

        /// <summary>
        /// The ring's corners with extra points so that no piece is longer than the element size.
        /// </summary>
        private IEnumerable<Coordinate> Divide(Coordinate[] ring)
        {
            for (int i = 0; i + 1 < ring.Length; i++)
            {
                var a = ring[i];
                var b = ring[i + 1];
                int pieces = _elementSize > 0 ? Math.Max(1, (int)Math.Ceiling(a.Distance(b) / _elementSize)) : 1;
                for (int k = 0; k < pieces; k++)
                {
                    double t = (double)k / pieces;
                    yield return new Coordinate(a.X + t * (b.X - a.X), a.Y + t * (b.Y - a.Y));
                }
            }
        }
    }
}
