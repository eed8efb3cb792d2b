/*
 * Extracts 3D points from an untyped drawing entity; the result is a sequence, so one entity can
 * yield several points.
 */
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Windows;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using Point = System.Windows.Point;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint.EntityProcessors
{
    public interface IEntityProcessor
    {
        IEnumerable<Point3D> GetPoint(object entity);
    }
}
