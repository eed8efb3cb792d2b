/*
 * Reduces a circle to a single point at its centre, keeping the centre's X, Y and Z; the radius is
 * not used.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities;
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Professional.vdFigures;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint.EntityProcessors
{
    public class vdCircleProcessor : EntityProcessor<vdCircle>
    {
        protected override IEnumerable<Point3D> GetPoint(vdCircle circle)
        {
            yield return new Point3D(circle.Center.x, circle.Center.y, circle.Center.z);
        }
    }
}
