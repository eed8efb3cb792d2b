using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2
{
    /// <summary>
    /// Compute the Remaining Range Not Intersecting Platform But Covers the Underside area of the platform
    /// </summary>

    internal interface ICompositePlaneRangeCalculator
    {
        /// <summary>
        /// Keyed by the plan-view line; each value lists the ranges along that line outside the
        /// platform.
        /// </summary>
        Dictionary<LineD, List<CompositePlaneRange>> GetRanges(List<Line3D> lines);
    }
}
