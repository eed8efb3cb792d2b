/*
 * Emits one point per cloud point, lazily and in the cloud's own order; an empty cloud yields
 * nothing.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities;
using VectorDraw.Professional.vdFigures;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint.EntityProcessors
{
    public class vdPointCloudProcessor : EntityProcessor<vdPointCloud>
    {
        protected override IEnumerable<Point3D> GetPoint(vdPointCloud pointCloud)
        {
            foreach (var point in pointCloud.points)
                yield return new Point3D(point.x, point.y, point.z);
        }
    }
}
