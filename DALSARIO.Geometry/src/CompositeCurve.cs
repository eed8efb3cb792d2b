using System.Collections.Generic;

namespace DALSARIO.Geometry
{
    // ICompositeCurves stood here a second time; the one built is in ICompositeCurves.cs.

    public class CompositeCurve : ICompositeCurves, I1DGeometry
    {
        /// <summary>
        /// The list is kept by reference, so later changes to it show through this object.
        /// </summary>
        public CompositeCurve(List<I1DGeometry> curveGeometries)
        {
            CurveGeometries = curveGeometries;
        }

        public IEnumerable<I1DGeometry> CurveGeometries { get; }
    }
}
