using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWEngine
{
    /// <summary>
    /// Populate the platform to either 3 side or 4 side platform
    /// </summary>
    public interface IPlatformInfill
    {
        /// <summary>
        /// The operation actually keep track of the Z Level of the first polygon
        /// This determine which z to take the error when error Z occurs
        /// </summary>
        bool TakeHighestZ { get; set; }
        /// <summary>
        /// Infills hold 2D polygons with no Z value.
        /// </summary>
        List<PolygonD> Infills { get; }
        void Append(Polygon3D inputPlatformBoundary);
        void Append(IEnumerable<Polygon3D> inputPlatformBoundaries);
        /// <summary>
        /// Returns a list of 3D platforms for the given bounded area.
        /// </summary>
        List<Polygon3D> PopulatePlatforms(PolygonD boundedArea);
        bool CanFormPlatform(PolygonD bounds);
    }
}
