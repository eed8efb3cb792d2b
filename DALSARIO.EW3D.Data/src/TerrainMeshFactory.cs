/*
 * Defines an immutable bundle of a terrain mesh, its bounds and a minimum and maximum alpha, and a
 * factory that creates TerrainMesh objects. The factory holds one background task manager and
 * passes it to every mesh it creates, together with the name, survey point group, mesher and
 * generation settings.
 */
using System.Collections.Concurrent;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Operation;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.Data.Parameters.Design;
using DALSARIO.EW3D.Data.Result;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Async;

namespace DALSARIO.EW3D.Data
{
    public readonly struct Terrain
    {
        public ElementCoordinate3D Mesh { get; }
        public PolyHoles Bounds { get; }
        public int MinAlpha { get; }
        public int MaxAlpha { get; }
        public Terrain(ElementCoordinate3D mesh, PolyHoles bounds,int min, int max)
        {
            Mesh = mesh;
            Bounds = bounds;
            MinAlpha = min;
            MaxAlpha = max;
        }
    }
    public class TerrainMeshFactory : ITerrainMeshFactory
    {
        readonly BackgroundTasksManager _manager;

        public TerrainMeshFactory(BackgroundTasksManager manager)
        {
            _manager = manager;
        }

        /// <summary>
        /// Each call builds a new mesh; nothing is cached or shared except the task manager.
        /// </summary>
        public TerrainMesh Create(string name, SurveyPointCollection group, ITerrainMesher mesher, TerrainGeneration terrainGeneration)
        {
            return new TerrainMesh(name,group,mesher,terrainGeneration, _manager);
        }
    }
}
