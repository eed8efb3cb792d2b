/*
 * Turns a drawing point into one survey point at its insertion point, converted by ToPoint3D.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities;
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Professional.vdFigures;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint.EntityProcessors
{
    public class vdPointProcessor : EntityProcessor<vdPoint>
    {
        protected override IEnumerable<Point3D> GetPoint(vdPoint point)
        {
            yield return point.InsertionPoint.ToPoint3D();
        }

    }
}
