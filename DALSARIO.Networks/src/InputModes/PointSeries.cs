/*
 * A polyline held as a start point, an ordered list of middle points and an end point. GetLength
 * adds up the 3D distances between consecutive points, and GetPointArrays flattens the same order
 * into one array.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Networks.InputModes
{
    internal class PointSeries
    {
        public Point3D StartPoint;
        public Point3D EndPoint;
        public List<Point3D> IntermediatePoints = new List<Point3D>();

        public PointSeries(Point3D start, List<Point3D> intermediate, Point3D end)
        {
            StartPoint = start;
            // The caller's list itself is stored, so later changes to it show up in this series.
            IntermediatePoints = intermediate;
            EndPoint = end;
        }
        public PointSeries() { }

        public double GetLength()
        {
            var allpoints = new List<Point3D>();
            allpoints.Add(StartPoint);
            // A null list, possible through the three-argument constructor, counts as no middle
            // points.
            if (IntermediatePoints != null)
            {
                allpoints.AddRange(IntermediatePoints);
            }
            allpoints.Add(EndPoint);

            double length = 0;
            foreach (var pair in allpoints.Pairwise())
            {
                length += Point3D.Distance(pair.Item1, pair.Item2);
            }
            return length;
        }

        public Point3D[] GetPointArrays()
        {
            var list = new List<Point3D> { StartPoint };
            list.AddRange(IntermediatePoints);
            list.Add(EndPoint);

            return list.ToArray();
        }
    }
}
