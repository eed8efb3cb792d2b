using DigitalRune.Geometry.Shapes;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.AdvancedGeometry
{
    /// <summary>
    /// Dedicated to handling the Auto Slope Part and the Terrain Region Part
    /// </summary>
    internal interface ITerrainZValueFinder : IZValueFinder
    {
        /// <summary>
        /// Shared with the auto slope and terrain-region steps so both work on the same triangle
        /// mesh.
        /// </summary>
        GeometricObjectWithIndex TriangleMeshGeoObject { get; }
    }
}
