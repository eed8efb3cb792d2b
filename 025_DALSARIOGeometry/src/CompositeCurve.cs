using System.Collections.Generic;

namespace DALSARIO.Geometry
{
    public interface ICompositeCurves
    {

        /// <summary>
        /// The curves are kept as given, with no check on how their ends connect.
        /// </summary>
        IEnumerable<I1DGeometry> CurveGeometries { get; } 
    }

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
