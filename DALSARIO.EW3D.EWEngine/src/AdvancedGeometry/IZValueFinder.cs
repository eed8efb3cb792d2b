/*
 * Declares z-value lookups for 2D points: one at a time, in batches, or with the matching triangle
 * index.
 */
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWEngine.AdvancedGeometry
{
   public interface IZValueFinder
    {
        List<double> FindZ(params PointD[] pointDs);
        List<double> FindZ(List<PointD> pointList);
        double FindZ(PointD pt, out int triangleIndex);
        double FindZ(PointD pt);
    }
}
