/*
 * Imports 3D polygons from a drawing, given either its file path or a document object, under
 * shared import options.
 */
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.Data.Import.Platform
{
    public interface IDrawingSource3DPolygonImporter
    {
        IEnumerable<Polygon3D> Import(string filePath, Polygon3DImportOptions options);

        IEnumerable<Polygon3D> Import(object drawingDocument, Polygon3DImportOptions options);
    }
}
