/*
 * Declares enums that tag triangle mesh kinds and a slope's direction: normal, counter or flat.
 */
using DALSARIO.CGAPINet;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData
{
    public enum TriangleMeshType
    {
        ConcaveConstraint,
        Terrain,
        Platform,
        Boundary,
        Unknown,
        SlopeMesh,
        SlopeWall
    }

    public enum SlopeDirection
    {
        Normal,
        Counter,
        Flat
    }
}
