/*
 * Checks whether a 2D reference segment lies along a side of a triangle, and lifts that segment
 * onto the triangle's plane. IsLineOnTriangle tests the three sides in XY in turn and stores the
 * matching side in HitLine. Map3DLine takes the z of each end from the triangle's plane. Both use
 * the Triangle and ReferenceLine set by the constructor.
 */
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Text;
using DigitalRune.Geometry.Shapes;

namespace DALSARIO.EW3D.EWEngine.AdvancedGeometry
{
    class TriangleAuxilaryMethod
    {
        /// <summary>
        /// Triangle To be Processed
        /// </summary>
        public Triangle Triangle { get; private set; }

        /// <summary>
        /// Triangle To be Processed
        /// </summary>
        public TriangleAuxilaryMethod(Point3D pt1, Point3D pt2, Point3D pt3, LineD refLine) : this(StupidConvertor.Convert(pt1, pt2, pt3), refLine)
        {
        }

        public TriangleAuxilaryMethod(Triangle triangle, LineD refLine)
        {
            ReferenceLine = refLine;
            Triangle = triangle;
        }

        /// <summary>
        /// Return the line which is on Triangle
        /// </summary>
        public int HitLine { get; private set; }

        public LineD ReferenceLine { get; private set; }

        List<LineD> GenerateLines()
        {
            return new List<LineD>()
                {
                    new LineD(Triangle.Vertex0.X,Triangle.Vertex0.Y,Triangle.Vertex1.X,Triangle.Vertex1.Y),
                    new LineD(Triangle.Vertex1.X,Triangle.Vertex1.Y,Triangle.Vertex2.X,Triangle.Vertex2.Y),
                    new LineD(Triangle.Vertex2.X,Triangle.Vertex2.Y,Triangle.Vertex0.X,Triangle.Vertex0.Y)
                };
        }

        /// <summary>
        /// v is first the distance of the point's projection along the line, and the point is
        /// rejected if that overruns either end by more than to2. v is then divided by the length
        /// again to give a fraction. The point is on the line when its distance to the projected
        /// foot is below tol. Example: line (0,0)-(10,0) and point (5,0.001) give v=5, then
        /// fraction 0.5, foot (5,0), and pointPos 0.5.
        /// </summary>
        public static bool IsPointOnLineDupe(LineD l1, PointD point, double tol, double to2, out double pointPos)
        {
            pointPos = -1;
            double u = l1.Length;
            double v = ((point.X - l1.StartPoint.X) * (l1.EndPoint.X - l1.StartPoint.X) + (point.Y - l1.StartPoint.Y) * (l1.EndPoint.Y - l1.StartPoint.Y));
            v = v / u;
            if (v < -to2 || v > u + to2)
            {
                return false;
            }
            v = v / u;
            PointD intersection =
            new PointD(l1.StartPoint.X + v * (l1.EndPoint.X - l1.StartPoint.X),
            l1.StartPoint.Y + v * (l1.EndPoint.Y - l1.StartPoint.Y));
            double Distance = intersection.Distance(point);
            if (Distance < tol)
            {
                pointPos = v;
                return true;
            }
            return false;
        }

        static bool WithinRange(double max, double min, double tol, double val)
        {
            if (val >= min - tol && val <= max + tol)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps the XY of the reference ends and takes their z from the triangle's plane, even
        /// where an end falls outside the triangle.
        /// </summary>
        public Line3D Map3DLine()
        {
            var plane = StupidConvertor.Convert(Triangle);

            var z1 = plane.GetZ(ReferenceLine.StartPoint);
            var z2 = plane.GetZ(ReferenceLine.EndPoint);

            return new Line3D(ReferenceLine.StartPoint.X, ReferenceLine.StartPoint.Y, z1, ReferenceLine.EndPoint.X, ReferenceLine.EndPoint.Y, z2);
        }

        static bool Contains2D(LineD line3D, PointD pt)
        {
            return Contains2D(new List<PointD>() { line3D.StartPoint, line3D.EndPoint }, pt);
        }

        /// <summary>
        /// Check whether the point lies on the polyline
        /// </summary>
        static bool Contains2D(List<PointD> ptList, PointD pt)
        {
            // Because i stops before the last point, j is always i+1, so the last point is never
            // joined back to the first. The allowed offset from a segment grows with the segment's
            // length.
            for (int i = 0, j; i < ptList.Count - 1; i++)
            {
                j = (i + 1) % ptList.Count;
                LineD line2D = new LineD(ptList[i], ptList[j]);
                // A zero-length segment would divide by zero in IsPointOnLineDupe.
                if (line2D.Length == 0) continue;

                double pointPos;
                if (IsPointOnLineDupe(line2D, pt, 0.1 * Epsilon.Value * line2D.Length, 10 * Epsilon.Value, out pointPos))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Both ends must lie on the same side. HitLine 0, 1 and 2 mean sides V0-V1, V1-V2 and
        /// V2-V0, and HitLine is left unchanged when false is returned.
        /// </summary>
        public bool IsLineOnTriangle()
        {
            var linesOnTriangle = GenerateLines();
            for (int i = 0; i < linesOnTriangle.Count; i++)
            {
                var l = linesOnTriangle[i];
                if (Contains2D(l, ReferenceLine.StartPoint))
                {
                    if (Contains2D(l, ReferenceLine.EndPoint))
                    {
                        HitLine = i;
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
