/*
 * Breaks a 2D line into 3D segments that follow the terrain. A vertical wall of two triangles is
 * built over the line, its AABB tree is overlapped with the terrain's, and terrain triangles that
 * truly touch the wall are collected. Each such triangle's footprint is intersected with the line,
 * the two crossing points are clamped to the line's ends, and both are lifted with FindZ. Mesh and
 * wall are both shifted by -offset so they share one frame.
 */
using DigitalRune.Geometry;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Geometry.Partitioning;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeInV2
{
    class TerrainRangeCalculator
    {
        readonly ITerrainZValueFinder _zValueFinder;
        readonly PointD _offset;
        readonly TriangleMeshShape _mesh;

        public TerrainRangeCalculator(ITerrainZValueFinder zValueFinder, PointD offset)
        {
            _zValueFinder = zValueFinder;
            _offset = offset;
            // The translation is applied to a clone of the finder's shape, and the partition is
            // replaced and rebuilt afterwards so its boxes follow the moved vertices.
            _mesh = ((TriangleMeshShape)_zValueFinder.TriangleMeshGeoObject.Shape.Clone());
            _mesh.Mesh.Transform(Matrix44F.CreateTranslation(StupidConvertor.Convert(-_offset)));
            _mesh.Partition = new AabbTree<int>();
            _mesh.Partition.Update(true);
        }

        public List<Line3D> GetGroundLines(LineD line)
        {
            var subMesh = GetPlane(line);
            subMesh.Partition = new AabbTree<int>();
            subMesh.Partition.Update(true);
            var triangleShapeSet = new HashSet<Triangle>();
            // Box overlap only yields candidate pairs; HaveContact confirms an actual triangle
            // intersection, and the set drops repeats.
            foreach (var pair in subMesh.Partition.GetOverlaps(_mesh.Partition))
            {
                var triangle1 = subMesh.Mesh.GetTriangle(pair.First);
                var triangle2 = _mesh.Mesh.GetTriangle(pair.Second);
                if (DigitalRune.Geometry.GeometryHelper.HaveContact(triangle1, triangle2))
                {
                    triangleShapeSet.Add(triangle2);
                }
            }
            var lines = new List<Line3D>();
            foreach (var triangle in triangleShapeSet)
            {
                // Finds where the triangle's footprint crosses the line, with tolerance 0.1,
                // sorted by position along the line.
                var points = (((PolygonD)StupidConvertor.Convert(triangle, _offset).ConvertToPoly()).Intersect(line, .1))
                        .OrderBy(p => GetT(p, line)).ToList();
                // Triangles that yield any other number of crossings are skipped.
                if (points.Count == 2)
                {
                    
                    var start = points[0];
                    if (PointD.Dot(start - line.StartPoint, line.Direction) < 0)
                        start = line.StartPoint;
                    var end = points[1];
                    if (PointD.Dot(end - line.EndPoint, line.Direction) > 0)
                        end = line.EndPoint;
                    
                    // Example: for line (0,0)–(10,0) with crossings at t 1.2 and 1.5, start stays
                    // at t 1.2 and end is clamped to t 1; since 1.2 < 1 fails, the segment is
                    // dropped.
                    if (GetT(start, line) < GetT(end, line))
                        lines.Add(new Line3D(new Point3D(start, _zValueFinder.FindZ(start)),
                            new Point3D(end, _zValueFinder.FindZ(end))));
                }
            }
            // If no segment was found, falls back to one straight segment between the heights at
            // the line's two ends.
            if (!lines.Any())
            {
                lines.Add(new Line3D(new Point3D(line.StartPoint, _zValueFinder.FindZ(line.StartPoint)),
                    new Point3D(line.EndPoint, _zValueFinder.FindZ(line.EndPoint))));
            }
            return lines.OrderBy(l => GetT(l.StartPoint.ToPointD(), line)).ToList();
        }
        /// <summary>
        /// Parameter of a point along the line: 0 at StartPoint and 1 at EndPoint. For a vertical
        /// line, the signed Y offset over the Y span is used, so points behind the start are negative.
        /// </summary>
        private double GetT(PointD point, LineD line)
        {
            if (line.StartPoint.X == line.EndPoint.X)
            {
                return (point.Y - line.StartPoint.Y) / (line.EndPoint.Y - line.StartPoint.Y);
            }
            else
            {
                // Example: line (2,0)–(6,4) and point (3,1) give (3 - 2) / (6 - 2) = 0.25.
                return (point.X - line.StartPoint.X) / (line.EndPoint.X - line.StartPoint.X);
            }
        }

        private TriangleMeshShape GetPlane(LineD line)
        {
            // Triangles (0,1,2) and (3,2,1) form a vertical rectangle through both line ends,
            // spanning z from -1e10 to 1e10, so it crosses terrain at any height within that span.
            return new TriangleMeshShape(new TriangleMesh()
            {
                Indices = new List<int>() { 0, 1, 2, 3, 2, 1 }, Vertices = new List<Vector3F>()
                    { StupidConvertor.Convert(new Point3D(line.StartPoint, 1e10), _offset),StupidConvertor.Convert(new Point3D(line.StartPoint, -1e10), _offset),StupidConvertor.Convert(new Point3D(line.EndPoint, 1e10), _offset),StupidConvertor.Convert(new Point3D(line.EndPoint, -1e10), _offset),}
            });
        }
    }
}
