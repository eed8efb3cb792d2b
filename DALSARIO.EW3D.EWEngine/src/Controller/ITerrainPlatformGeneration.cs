using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.Interpolation;
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWEngine.Controller
{
    public interface ITerrainPlatformGeneration<T> where T : IPlatform
    {
        //information needed to be setup first 
        List<Point3D> SurveyorPoints { get; set; }

        //each platform has a unique key, and a corresponding set of polys
        Dictionary<T, IEnumerable<Polygon3D>> PlatformList { get; set; }

        //function to call after all the informations above can already be setup
        Dictionary<T, CondensedMeshWithPlatForm> ComputePlatformMesh();

        //Run the generation
        void Generate();

        //Terrain Mesh to be Filled
        Dictionary<T, List<Polygon3D>> TerrainMesh3D { get; }

        /// <summary>
        /// Per-platform offset values, available after generation.
        /// </summary>
        Dictionary<T, double> PlatformWithOffset { get; }
    }
}
