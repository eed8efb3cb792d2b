/*
 * Projects each 3D point onto the XY plane, dropping Z, into a new list.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Geometry
{
    public static class Point3DListExtension
    {
        public static List<PointD> ConvertTo2D(this List<Point3D> ptList)
        {
            return ptList.Select(pt => new PointD(pt.X, pt.Y)).ToList();
        }
    }
}
