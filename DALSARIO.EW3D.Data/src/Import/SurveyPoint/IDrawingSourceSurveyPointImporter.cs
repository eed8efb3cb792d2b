/*
 * Imports survey points as 3D points from a drawing, given either its file path or a document
 * object, under shared import options.
 */
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint
{
    public interface IDrawingSourceSurveyPointImporter
    {
        IEnumerable<Point3D> Import(string drawingFilePath, SurveyPointImportOptions options);

        IEnumerable<Point3D> Import(object drawingDocument, SurveyPointImportOptions options);
    }
}
