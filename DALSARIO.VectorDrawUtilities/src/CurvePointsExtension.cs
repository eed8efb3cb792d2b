using System;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;

namespace DALSARIO.VectorDrawUtilities;

/// <summary>
/// The points that trace the curves read from a drawing.
/// </summary>
public static class CurvePointsExtension
{
    /// <summary>
    /// The points along a circle or an arc; a circle's first point is repeated at its end.
    /// </summary>
    public static IEnumerable<gPoint> AsPolyLines(this vdCurve curve) => curve.GetSamplePoints();

    /// <summary>
    /// Hands the points that trace the polyline (arcs sampled, the first point repeated at the end
    /// of a closed one) to createLines. Without Z, every point takes the level of the first, so the
    /// polyline is taken as flat.
    /// </summary>
    public static IEnumerable<T> GetLines<T>(this vdPolyline polyline, bool withZ, Func<gPoint[], IEnumerable<T>> createLines)
    {
        var points = polyline.GetSamplePoints().Select(p => new gPoint(p)).ToArray();
        if (!withZ)
        {
            foreach (var p in points)
                p.z = points[0].z;
        }
        return createLines(points);
    }
}
