/*
 * Cuts a triangulated 3D mesh along 2D lines to get 3D segments on the mesh surface. The
 * constructor indexes every element in a quad tree by its position in mesh.Elements.
 * GetIntersections queries the tree with the line and intersects each candidate triangle in plan.
 * It lifts the crossing points to 3D and clips each piece back to the query line's extent.
 */
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Data.Engine
{
    public class MeshCut
    {
        private readonly QuadTree<ElementQuadObject> _tree;
        private readonly ElementCoordinate3D _mesh;

        public MeshCut(ElementCoordinate3D mesh)
        {
            _mesh = mesh;
            _tree = new QuadTree<ElementQuadObject>(new System.Tuple<double, double>(10, 10), 5);
            for (int i = 0; i < mesh.Elements.Count; i++)
            {
                _tree.Insert(new ElementQuadObject
                    (mesh.Coordinates, mesh.Elements[i].NodeList, i));
            }
        }

        public IEnumerable<Line3D> GetIntersections(LineD l)
        {
            // The quad tree only narrows the candidates, and the exact polygon intersection below
            // decides whether a triangle is actually crossed.
            foreach (var t in _tree.Query(l))
            {
                var tri = _mesh.GetTriangle(t.ElementIndex);
                // The intersection uses a 1e-6 tolerance, and the number of points it returns
                // picks the branch below.
                var pint = ((PolygonD)tri.ConvertToPoly()).Intersect(l, 0.000001);

                Line3D ln = default;
                if (pint.Count == 1)
                {
                    var p = pint[0];
                    var hts = new List<Point3D>();
                    foreach (var segline in tri.ConvertToPoly().GetPolyLines())
                    {
                        if (segline.ConvertTo2D().IsPointOnLine(p, 0.000001))
                        {
                            // A flat edge gives its Z directly; otherwise Z is interpolated along
                            // the edge at p.
                            double z = segline.StartPoint.Z == segline.EndPoint.Z ? segline.EndPoint.Z : segline.GetZ(p);
                            hts.Add(new Point3D(p, z));
                        }
                    }
                    // A single point yields a line only when it lies on exactly two edges.
                    // Otherwise ln stays default.
                    if (hts.Count == 2)
                    {
                        ln = new Line3D(hts[0], hts[1]);
                    }
                }
                else if (pint.Count == 2)
                {
                    var p1 = pint[0];
                    var p2 = pint[1];
                    // With two crossings, each end takes its height from the triangle's plane.
                    ln = new Line3D(new Point3D(p1, tri.GetZ(p1)), new Point3D(p2, tri.GetZ(p2)));
                }

                // Clipping keeps ends that overshoot the query segment from leaking past it, and
                // only pieces with positive length are yielded.
                ln = ClipLine(ln, l);
                if (ln.Length > 0) yield return ln;
            }
        }

        private Line3D ClipLine(Line3D input, LineD bounds)
        {
            return new Line3D(ClipPoint(input.StartPoint, input, bounds), ClipPoint(input.EndPoint, input, bounds));
        }

        private Point3D ClipPoint(Point3D point, Line3D input, LineD bounds)
        {
            // The position is a fraction along bounds. For bounds (0,0)-(10,0), the point (-2,0)
            // maps to -0.2 and is moved back onto the input line at the point matching bounds'
            // start.
            double start = bounds.MapPointToLinePos(point.ToPointD());
            if (start < 0)
            {
                double z = input.ConvertTo2D().MapPointToLinePos(bounds.StartPoint);
                return input.Interpolate(z);
            }
            else if (start > 1)
            {
                double z = input.ConvertTo2D().MapPointToLinePos(bounds.EndPoint);
                return input.Interpolate(z);
            }
            return point;
        }
    }
}
