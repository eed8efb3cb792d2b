/*
 * Extension methods that convert between DALSARIO geometry types and Eyeshot's devDept points,
 * plus one that closes a 2D outline.
 */
using System.Collections.Generic;
using System.Linq;

using devDept.Geometry;
using main = DALSARIO.Geometry;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView;

public static class DataConverter
{
    /// <summary>
    /// Returns the same array when it is already closed, otherwise a copy with the first point
    /// appended, e.g. [A,B,C] becomes [A,B,C,A]. The array must not be empty, because Last throws
    /// on an empty sequence.
    /// </summary>
    public static Point2D[] MakeClose(this Point2D[] pts)
    {
        if (pts.Last() == pts.First()) return pts;

        List<Point2D> buffer =
        [
            .. pts, pts.First()
        ];

        return buffer.ToArray();
    }

    public static Point2D[] ToPoint2D(this main.PolygonD polygon)
    {
        List<Point2D> buffer = [];
        foreach (var pt in polygon)
            buffer.Add(pt.ToDev2D());
        return buffer.ToArray();
    }

    public static Point2D ToDev2D(this main.PointD pt) => new(pt.X, pt.Y);

    public static Point3D ToDev3D(this main.PointD pt) => new(pt.X, pt.Y, 0);

    public static main.Point3D ToDALSARIO3D(this Point3D pt) => new(pt.X, pt.Y, pt.Z);

    public static Point3D ToDev3D(this main.Point3D pt) => new(pt.X, pt.Y, pt.Z);
}
