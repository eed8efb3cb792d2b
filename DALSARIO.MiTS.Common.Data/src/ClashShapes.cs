using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;

namespace DALSARIO.MiTS.Common.Data;

/// <summary>
/// The outcome of a plan-view clash check between a node and a node or a pipe: the checks go
/// from the inner bores overlapping (Physical) through the outer walls overlapping (OuterCollar)
/// to a gap below the minimum clearance.
/// </summary>
public enum HorzClashStatus
{
    NoClash,
    Tolerance,
    OK,
    Node_Node_Clash,
    Node_Node_Clash_OuterCollar,
    Node_Node_Clash_Physical,
    Node_Pipe_OK,
    Node_Pipe_Clash_OuterCollar,
    Node_Pipe_Clash_Physical,
}

/// <summary>
/// The outcome of a vertical check where two pipes cross in plan; a pipe found below the one
/// expected beneath it carries SlopeWarning, together with Clash when the gap is too small.
/// </summary>
[System.Flags]
public enum VerticalClashStatus
{
    NoClash = 0,
    Clash = 1,
    SlopeWarning = 2,
    Intersect = 4,
}

/// <summary>
/// Several highlight shapes shown together; the centre is the middle of their centres.
/// </summary>
public class CompositeShape : IHighlightShape
{
    public CompositeShape(IEnumerable<IHighlightShape> shapes)
    {
        Shapes = shapes.ToList();
    }

    public IReadOnlyList<IHighlightShape> Shapes { get; }

    public PointD? GetCenter(DrawingScale scale)
    {
        var centers = Shapes.Select(s => s.GetCenter(scale)).Where(c => c.HasValue).Select(c => c.Value).ToList();
        if (!centers.Any()) return null;
        return new PointD(centers.Average(c => c.X), centers.Average(c => c.Y));
    }

    public IEnumerable<HighlightPolyline> GetPolygons(DrawingScale scale, double pixelSize) =>
        Shapes.SelectMany(s => s.GetPolygons(scale, pixelSize));
}

/// <summary>
/// A circle in model coordinates, drawn no smaller than MinPixelRadius screen pixels so that a
/// small node stays visible.
/// </summary>
public class CircleShape : IHighlightShape
{
    public CircleShape(PointD center, double radius, double minPixelRadius)
    {
        Center = center;
        Radius = radius;
        MinPixelRadius = minPixelRadius;
    }

    public PointD Center { get; }

    public double Radius { get; }

    public double MinPixelRadius { get; }

    public PointD? GetCenter(DrawingScale scale) => scale.Model2Drawing(Center);

    public IEnumerable<HighlightPolyline> GetPolygons(DrawingScale scale, double pixelSize)
    {
        var radius = System.Math.Max(Radius * scale.XYScale, MinPixelRadius * pixelSize);
        yield return new HighlightPolyline(new Circle(scale.Model2Drawing(Center), radius).ToPolygon(), true);
    }
}

/// <summary>
/// An open polyline in model coordinates; the centre is the middle of its bounds.
/// </summary>
public class LineShape : IHighlightShape
{
    public LineShape(IEnumerable<PointD> points)
    {
        Points = points.ToList();
    }

    public IReadOnlyList<PointD> Points { get; }

    public PointD? GetCenter(DrawingScale scale)
    {
        if (!Points.Any()) return null;
        var drawn = Points.Select(scale.Model2Drawing).ToList();
        return new PointD((drawn.Min(p => p.X) + drawn.Max(p => p.X)) / 2, (drawn.Min(p => p.Y) + drawn.Max(p => p.Y)) / 2);
    }

    public IEnumerable<HighlightPolyline> GetPolygons(DrawingScale scale, double pixelSize)
    {
        yield return new HighlightPolyline(new PolygonD(Points.Select(scale.Model2Drawing).ToList()), false);
    }
}
