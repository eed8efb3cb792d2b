using DALSARIO.EW3D.Data.Volume;
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.Engine.Volume.EndArea
{
    /// <summary>
    /// How to get cut line areas could be configurable and flexible
    /// </summary>
    public interface ICutLineAreaProvider
    {
        /// <summary>
        /// Gives the cut and fill areas along a single cut line.
        /// </summary>
        CutLineAreaData GetAreas(CutLineDefintion line);

        /// <summary>
        /// Receives every line before areas are requested, so work shared between lines can be done
        /// up front.
        /// </summary>
        void PreProcess(IEnumerable<LineD> allLines);
    }
}
