/*
 * Computes cut/fill results between a terrain mesh, a set of intermediate polygons and the final
 * platform outlines, then maps each result back to its platform object. Platform outlines are
 * built in the same order as the platforms list, so integer result keys can be resolved against
 * that list.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.PolyHedronCompute;
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.Calc
{
    public class MultiStageCutFill
    {
        public ElementCoordinate3D TerrainMesh { get; }

        public MultiStageCutFill(ElementCoordinate3D terrainMesh)
        {
            TerrainMesh = terrainMesh;
        }
        public Dictionary<T, CondensedMeshWithPlatForm> Difference<T>(List<Polygon3D> intermediatePlatform, List<T> platforms)  where T:IPlatform
        {
            var platformPolys = platforms.Select(plat => new Polygon3D(plat.PtList)).ToList();
            var compute = new MultiStageComputation(TerrainMesh, intermediatePlatform, platformPolys);
            var result = compute.Compute();

            Dictionary<T, CondensedMeshWithPlatForm> fullResult = new Dictionary<T, CondensedMeshWithPlatForm>();

            foreach (var pair in result)
            {
                // Each result key is used as a position in platforms, which matches platformPolys
                // because that list was built from platforms in the same order. A key outside that
                // range throws.
                var platform = platforms[pair.Key];
                var diffResult = new CondensedMeshWithPlatForm(pair.Value);
                // Dictionary.Add throws if the same platform appears twice in the input.
                fullResult.Add(platform, diffResult);
            }

            return fullResult;
        }
    }
}
