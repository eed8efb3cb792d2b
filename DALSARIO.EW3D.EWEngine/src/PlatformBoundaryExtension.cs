using System.Linq;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine
{
    public static class PlatformBoundaryExtension
    {
        /// <summary>
        /// True when the platform's outline has corners strictly inside the boundary and corners
        /// strictly outside it; corners on the boundary line count as neither.
        /// </summary>
        public static bool IsCrossIntersectBoundary(this Platform platform, PolygonD boundary)
        {
            bool inside = false, outside = false;
            foreach (var pt in platform.PolyBound().PointList)
            {
                var within = boundary.Contains(pt, out bool onBoundary, Epsilon.Value);
                if (onBoundary)
                    continue;
                inside |= within;
                outside |= !within;
            }
            return inside && outside;
        }
    }
}
