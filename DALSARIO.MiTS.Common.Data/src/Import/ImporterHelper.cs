using DALSARIO.Geometry;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.MiTS.Common.Data.Import;

/// <summary>
/// Turns the figures selected from a drawing into polygons.
/// </summary>
public static class ImporterHelper
{
    /// <summary>
    /// The file dialog filter for drawings whose line figures can be imported.
    /// </summary>
    public const string LineEntityImportFilter =
        "Drawing files (*.dwg;*.dxf;*.dgn;*.vdml;*.vdcl)|*.dwg;*.dxf;*.dgn;*.vdml;*.vdcl|All files (*.*)|*.*";

    /// <summary>
    /// AsPolyline makes one polygon of each polyline's vertices, heights included. AsLine joins
    /// lines and polyline segments whose ends lie within tolerance of each other into chains, and
    /// makes a polygon of each chain that closes; open chains give none. In both, a circle whose
    /// radius is at most circleRadiusTolerance gives the polygon of its circumference. Other
    /// figures, such as texts, and outlines of fewer than three points give none.
    /// </summary>
    public static IEnumerable<Polygon3D> GetPolygon(List<vdFigure> figures, double tolerance, double circleRadiusTolerance,
        PolylineImportEnum polylineImport)
    {
        var polygons = polylineImport == PolylineImportEnum.AsLine
            ? JoinSegments(figures.SelectMany(Segments).ToList(), tolerance)
            : figures.OfType<vdPolyline>().Select(p => p.VertexList.Select(ToPoint).ToList());

        var circles = figures.OfType<vdCircle>().Where(c => c.Radius <= circleRadiusTolerance)
            .Select(c => c.AsPolyline().VertexList.Select(ToPoint).ToList());

        return polygons.Concat(circles).Select(points => DropClosingPoint(points, tolerance)).Where(points => points.Count >= 3)
            .Select(points => new Polygon3D(points)).ToList();
    }

    private static Point3D ToPoint(gPoint p) => new Point3D(p.x, p.y, p.z);

    private static bool Near(Point3D a, Point3D b, double tolerance)
        => Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y)) <= tolerance;

    private static List<Point3D> DropClosingPoint(List<Point3D> points, double tolerance)
    {
        if (points.Count > 1 && Near(points[0], points[points.Count - 1], tolerance))
            points.RemoveAt(points.Count - 1);
        return points;
    }

    private static IEnumerable<Tuple<Point3D, Point3D>> Segments(vdFigure figure)
    {
        if (figure is vdLine line)
            return new[] { Tuple.Create(ToPoint(line.StartPoint), ToPoint(line.EndPoint)) };

        if (figure is not vdPolyline polyline)
            return Enumerable.Empty<Tuple<Point3D, Point3D>>();

        var points = polyline.VertexList.Select(ToPoint).ToList();
        if ((polyline.Flag & VdConstPlineFlag.PlFlagCLOSE) != 0 && points.Count > 2)
            points.Add(points[0]);
        return points.Zip(points.Skip(1), Tuple.Create);
    }

    /// <summary>
    /// Grows a chain from each unused segment, at its end only, until it meets its start.
    /// </summary>
    private static IEnumerable<List<Point3D>> JoinSegments(List<Tuple<Point3D, Point3D>> unused, double tolerance)
    {
        while (unused.Count > 0)
        {
            var chain = new List<Point3D> { unused[0].Item1, unused[0].Item2 };
            unused.RemoveAt(0);
            while (!(chain.Count > 3 && Near(chain[0], chain[chain.Count - 1], tolerance)))
            {
                var end = chain[chain.Count - 1];
                var next = unused.FirstOrDefault(s => Near(s.Item1, end, tolerance) || Near(s.Item2, end, tolerance));
                if (next == null)
                    break;
                unused.Remove(next);
                chain.Add(Near(next.Item1, end, tolerance) ? next.Item2 : next.Item1);
            }

            if (chain.Count > 3 && Near(chain[0], chain[chain.Count - 1], tolerance))
                yield return chain;
        }
    }
}
