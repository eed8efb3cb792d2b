using System.Collections.Generic;
using DALSARIO.Geometry;

namespace DALSARIO.MiTS.Common.Data;

/// <summary>
/// How model coordinates map to drawing coordinates: plan coordinates are multiplied by XYScale
/// and heights by ZScale. Text heights are given in drawing units at the plan scale.
/// </summary>
public class DrawingScale
{
    public static DrawingScale Identity { get; } = new DrawingScale(1, 1);

    public DrawingScale(double xyScale, double zScale)
    {
        XYScale = xyScale;
        ZScale = zScale;
    }

    public double XYScale { get; }

    public double ZScale { get; }

    public PointD Model2Drawing(PointD point) => new PointD(point.X * XYScale, point.Y * XYScale);

    public Point3D Model2Drawing(Point3D point) => new Point3D(point.X * XYScale, point.Y * XYScale, point.Z * ZScale);

    public double TextHeightMMToDrawing(double height) => height * XYScale;

    public static Point3D operator *(Point3D point, DrawingScale scale) => scale.Model2Drawing(point);
}

/// <summary>
/// An outline to flash on a drawing, open or closed.
/// </summary>
public class HighlightPolyline
{
    public HighlightPolyline(PolygonD points, bool isClosed)
    {
        Points = points;
        IsClosed = isClosed;
    }

    public PolygonD Points { get; }

    public bool IsClosed { get; }
}

/// <summary>
/// A shape that a drawing highlights: its outlines, at a drawing scale and pixel size, and their
/// centre (null when there is none).
/// </summary>
public interface IHighlightShape
{
    PointD? GetCenter(DrawingScale scale);

    IEnumerable<HighlightPolyline> GetPolygons(DrawingScale scale, double pixelSize);
}

/// <summary>
/// The shape to highlight on a document, at the document's drawing scale; Clear ends the
/// highlight.
/// </summary>
public abstract class EntityHighlightingBase : DALSARIO.Library.Mvvm.ObservableObject
{
    public IHighlightShape Shape
    {
        get => Get<IHighlightShape>();
        set => Set(value);
    }

    public DrawingScale Scale { get; set; } = DrawingScale.Identity;

    public void Clear() => Shape = null;
}

/// <summary>
/// The highlight shown on the input drawing.
/// </summary>
public class EntityHighlighting : EntityHighlightingBase
{
}
