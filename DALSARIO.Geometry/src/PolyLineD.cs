/*
 * Represents a 2D polyline and measures along it: segments are the point pairs yielded by
 * Pairwise, Length sums them, and GetT, GetLength and GetAllT turn positions into fractions of
 * that total length. Truncate clips the polyline to an X range with linear interpolation at the
 * cut points, GetCloseLoop returns a closed copy, and Intersects finds the first segment crossing
 * a line. The constructor copies the incoming list, and Serialize writes a version int before the
 * points.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Geometry
{
    public class PolyLineD : IMESSerialize, ICompositeCurves
    {
        public List<PointD> Points { get; private set; }

        public List<PointD> GetCloseLoop()
        {
            var ptsOut = new List<PointD>(Points);
            // Closing is skipped when the ends already match within Epsilon.Value, so a closed
            // input gains no duplicate point; an empty list makes Last() throw.
            if (Epsilon.IsEqual(ptsOut.Last(), ptsOut.First(), Epsilon.Value) == false)
            {
                ptsOut.Add(ptsOut.First());
            }

            return ptsOut;
        }

        public PolyLineD Truncate(double startX, double endX)
        {
            if (startX > endX)
            {
                throw new ArgumentException("startX must be less than or equal to endX");
            }

            var truncatedPoints = new List<PointD>();

            // This reverses this polyline's own list, not a copy, so that the walk below runs from
            // low X to high X.
            if (Points.First().X > Points.Last().X)
                Points.Reverse();

            // Worked example: points (0,0),(10,10) with Truncate(2,5) add (2,2) at the start
            // crossing and (5,5) at the end crossing; pt1 and the last point lie outside [2,5], so
            // the result is just those two points.
            for (int i = 0; i < Points.Count - 1; i++)
            {
                PointD pt1 = Points[i];
                PointD pt2 = Points[i + 1];

                // Check if both points are outside the range
                if (pt2.X < startX || pt1.X > endX)
                {
                    continue;
                }

                // Interpolate points at the boundaries if necessary
                if (pt1.X < startX && pt2.X > startX)
                {
                    double newY = InterpolateY(pt1, pt2, startX);
                    truncatedPoints.Add(new PointD(startX, newY));
                }
                if (pt1.X >= startX && pt1.X <= endX)
                {
                    truncatedPoints.Add(pt1);
                }
                if (pt1.X < endX && pt2.X > endX)
                {
                    double newY = InterpolateY(pt1, pt2, endX);
                    truncatedPoints.Add(new PointD(endX, newY));
                }
            }

            // Handle the case where the last point is within the range
            if (endX >= Points.Last().X && startX <= Points.Last().X)
                truncatedPoints.Add(Points.Last());

            return new PolyLineD(truncatedPoints);
        }

        private double InterpolateY(PointD p1, PointD p2, double x)
        {
            // Callers pass only segments with p1.X < x < p2.X, so the denominator here is
            // positive.
            double slope = (p2.Y - p1.Y) / (p2.X - p1.X);
            return slope * (x - p1.X) + p1.Y;
        }

        public IEnumerable<LineD> Lines
        {
            get
            {
                foreach (var links in Points.Pairwise())
                {
                    yield return new LineD(links.Item1, links.Item2);
                }
            }
        }

        public double Length => Lines.Sum(l1 => l1.Length);

        public double GetLength(PointD pt)
        {
            // When pt maps onto no segment GetT returns -1, so this yields minus the full length.
            return GetT(pt) * Length;
        }

        public double GetT(PointD pt)
        {
            double tot = Length;
            double start = 0;
            foreach (LineD line in this.Lines)
            {
                double position = line.MapPointToLinePos(pt);
                // The first segment whose mapped position lies in [0,1], with 0.001 slack, wins;
                // the lengths of earlier segments are accumulated in start.
                if (Epsilon.IsBetweenInclusive(position, 0, 1, 0.001))
                {
                    double len = line.GetLength(position);
                    return (start + len) / tot;
                }
                start += line.Length;
            }

            return -1;
        }

        public List<double> GetAllT()
        {
            // Holds 0 followed by the running fraction of total length after each segment: segment
            // lengths 3 and 1 give [0, 0.75, 1.0].
            var listOut = new List<double>() { 0 };

            double len = Length;

            double startLength = 0;
            foreach (var line in Lines)
            {
                startLength += line.Length;
                listOut.Add(startLength / len);
            }

            return listOut;
        }

        public PointD? Intersects(LineD line)
        {
            PointD ptout;
            // Segments are tried in order and the first hit is returned, even if the line also
            // crosses later segments.
            foreach (LineD thisLine in this.Lines)
            {
                if (thisLine.IntersectAny(line, out ptout))
                {
                    return ptout;
                }
            }

            return null;
        }

        public LineD GetLine(int index)
        {
            return new LineD(Points[index], Points[index + 1]);
        }

        public bool AnyLengthSmall(double tolerance)
        {
            foreach (var line in Lines)
            {
                if (Epsilon.IsValueZero(line.Length, tolerance))
                    return true;
            }

            return false;
        }

        public PolyLineD() : this(new List<PointD>())
        {

        }

        public PolyLineD(params PointD[] points):this(points.ToList())
        {
            
        }
        public PolyLineD(List<PointD> points)
        {
            // ToList copies the input, so later changes to the caller's list do not reach this
            // polyline.
            Points = points.ToList();
        }

        public void UpdatePoints(List<PointD> points)
        {
            Points.Clear();
            Points.AddRange(points);
        }

        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);
            IMESSerializeHelper.Write(writer, Points);
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            Points = IMESSerializeHelper.ReadList<PointD>(reader);
        }

        public IEnumerable<I1DGeometry> CurveGeometries => Lines.Cast<I1DGeometry>();
    }
}
