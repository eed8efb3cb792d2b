/*
 * Declares a Generate method plus read-only results: cut/fill zones, terrain region meshes, wall
 * polygons, and each Platform's sub-platforms of type T.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.Calc;
using System.Collections.Generic;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine
{
    public interface ITerrainProposed<T> where T : ISubPlatform
    {
        ZoneCutFill ZoneCutFill { get; }
        List<ElementCoordinate3D> TerrainRegion { get; }
        Dictionary<Platform, List<T>> PlatformWithSubPlatforms { get; }
        List<Polygon3D> WallRegion { get; }
        void Generate();
    }
}
