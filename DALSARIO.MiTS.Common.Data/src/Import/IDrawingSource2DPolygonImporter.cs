using DALSARIO.Geometry;

namespace DALSARIO.MiTS.Common.Data.Import;

/// <summary>
/// Reads 2D polygons from a drawing, from its file or from a document already open.
/// </summary>
public interface IDrawingSource2DPolygonImporter
{
    IEnumerable<PolygonD> Import(string filePath, Polygon2DImportOptions options);

    IEnumerable<PolygonD> Import(object drawingDocument, Polygon2DImportOptions options);
}
