using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.RenviTra.Engine.Junctions
{
    /// <summary>
    /// Defines a method to generate longitudinal junctions from transverse elements
    /// </summary>
    public interface IJunctionGenerator
    {
        /// <summary>
        /// Denotes if z-value is in meter
        /// </summary>
        bool ZIsInMeter { get; set; }


        /// <summary>
        /// Builds platforms for a cross junction. slopeInfo is returned alongside the platforms.
        /// </summary>
        List<RoadPlatform> Generate(JunctionX jx, out IList<bool[]> slopeInfo);

        /// <summary>
        /// Builds platforms for a T junction. slopeInfo is returned alongside the platforms.
        /// </summary>
        List<RoadPlatform> Generate(JunctionT jt, out IList<bool[]> slopeInfo);
    }
}
