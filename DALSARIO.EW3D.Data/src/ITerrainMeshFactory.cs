/*
 * Creates a named TerrainMesh from a survey point group, given a mesher and terrain-generation
 * parameters.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Parameters.Design;

namespace DALSARIO.EW3D.Data
{
    public interface ITerrainMeshFactory
    {
        TerrainMesh Create(string name, SurveyPointCollection group, ITerrainMesher mesher, TerrainGeneration terrainGeneration);
    }
}
