/*
 * Exposes a curve geometry as its enumerable component curves.
 */
using System.Collections.Generic;

namespace DALSARIO.Geometry
{
    public interface ICompositeCurves : I1DGeometry, IGeometry
    {
        IEnumerable<I1DGeometry> CurveGeometries { get; }
    }
}
