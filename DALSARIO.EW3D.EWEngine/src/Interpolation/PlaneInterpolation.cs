/*
 * Gives heights on the plane through the first three points of a platform's point list, for single
 * coordinates, coordinate lists or whole point lists.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.Interpolation
{
    public class PlaneInterpolation : InterpolationEngine
    {
        public PlaneInterpolation(Plane3D platform)
        {
            PtList = platform.PointList;
        }

        public List<Point3D> Interpolation(List<Point3D> dataPoints)
        {
            // The input z values are dropped and replaced by the plane's heights.
            return Interpolation(dataPoints.ConvertTo2D());
        }

        public override List<double> Interpolate3DPoint(List<PointD> pt)
        {
            return Interpolate3DPoint(pt.Select(ptPoint => ptPoint.X).ToList(),
                pt.Select(ptPoint => ptPoint.Y).ToList());
        }

        public override List<double> Interpolate3DPoint(List<double> x, List<double> y)
        {
            return x.Select((t, i) => Interpolate3DPoint(t, y[i])).ToList();
        }

        public List<Point3D> Interpolation(List<PointD> dataPoints)
        {
            return
              dataPoints.Select(pt => new {pt, z1 = Interpolate3DPoint(pt)})
                .Select(a => new Point3D(a.pt.X, a.pt.Y, a.z1))
                .ToList();
        }

        public override double Interpolate3DPoint(double x, double y)
        {
            // The normal comes from two edges, then n·X = n·P0 is solved for z. Example: the
            // points (0,0,0), (1,0,1) and (1,1,1) give n = (-1,0,1), so (2,5) yields 2. Collinear
            // points or a vertical plane make n.Z zero, and the result is infinite or NaN.
            var n = Point3D.Cross(PtList[1] - PtList[0], PtList[2] - PtList[1]);
            return (Point3D.Dot(n, PtList[0]) - n.X*x - n.Y*y)/n.Z;
        }
    }
}
