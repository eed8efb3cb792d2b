/*
 * Picks the elevation at parameter t along a platform edge. The edge's WallHeightDict entry
 * decides: with UseNeigbor, an Out slope reads the edge's own profile through GetZ. Any other
 * direction queries the neighbouring surface at the interpolated point. Without UseNeigbor, both
 * cases use GetZRetainingWall(t).
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms
{
    internal static class ZGetter
    {

        public static double GetZ(LineD platformEdge, double t, ILineZValueProvider platformEdgeZValues, IZValueFinder neigbourPlatformEdgeZValues, CutFillRatio platformEdgeCutFill)
        {
            if (platformEdgeCutFill.SlopeDirection == Direction.Out)
            {
                // The indexer throws if platformEdge has no entry in WallHeightDict.
                if (platformEdgeZValues.Platform.WallHeightDict[platformEdge].SlopeStartHeight == SlopeStartHeightConfig.UseNeigbor)
                    return platformEdgeZValues.GetZ(t);

                return platformEdgeZValues.GetZRetainingWall(t);
            }
            else
            {
                var platformEdgeZValues_2 = platformEdgeZValues;
                if (platformEdgeZValues_2.Platform.WallHeightDict[platformEdge].SlopeStartHeight == SlopeStartHeightConfig.UseNeigbor)
                    return neigbourPlatformEdgeZValues.FindZ(platformEdge.Interpolate(t));

                return platformEdgeZValues_2.GetZRetainingWall(t);
            }
        } 


    }

}
