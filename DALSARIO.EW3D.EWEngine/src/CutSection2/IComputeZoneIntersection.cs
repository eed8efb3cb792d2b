using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWEngine.CutSection2
{
    /// <summary>
    /// Computes the Zone Intersection
    /// </summary>
    public interface IComputeZoneIntersection
    {
        /// <summary>
        /// Provided with the line to be cut, the engine should provide:
        /// cut point with plateform
        /// cut point with autoslope / retaining wall
        /// cut point with terrain
        /// </summary>
        /// <returns>collection of <see cref="CutSectionResult"/></returns>
        List<CutSectionResult> ComputeIntersection(List<LineD> cutLines);
    }
}
