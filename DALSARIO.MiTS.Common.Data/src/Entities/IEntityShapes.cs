using DALSARIO.Geometry;

namespace DALSARIO.MiTS.Common.Data.Entities;

/// <summary>
/// An entity placed at one point.
/// </summary>
public interface IPointEntity
{
    PointD Position { get; }
}

/// <summary>
/// An entity with a polygonal outline.
/// </summary>
public interface IPolygonShape : IPolylineShape
{
    PolygonD Shape { get; }

    void MovePoint(int index, PointD destination);
}

/// <summary>
/// An entity that is found and selected by its polygonal outline.
/// </summary>
public interface IPolygonEntity
{
    PolygonD Shape { get; }
}

/// <summary>
/// An entity drawn as a polyline whose vertices can be inserted and removed.
/// </summary>
public interface IPolylineShape
{
    void InsertPoint(int index, PointD position);

    void RemovePoint(int index);
}
