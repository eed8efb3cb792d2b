/*
 * Keeps one TerrainMesh per survey point group name. Each mesh is created by the factory the first
 * time GetMesh asks for it, and is then reused. The pool listens to the survey point database:
 * when a group is removed, its mesh is disposed and dropped, and a reset disposes every mesh. Add,
 * replace and move changes leave the existing meshes alone. The finalizer disposes any meshes that
 * remain.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Parameters.Design;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using DALSARIO.Library.Mvvm.DataStructures;

namespace DALSARIO.EW3D.Data
{
    public class TerrainMeshPool
    {
        private readonly ITerrainMesher terrainMesher;
        private readonly TerrainGeneration terrainGeneration;
        private readonly SurveyPointDatabase surveyPointDatabase;
        private readonly ITerrainMeshFactory meshFactory;

        public TerrainMeshPool(SurveyPointDatabase surveyPointDatabase, TerrainGeneration terrainGeneration, ITerrainMesher mesher, ITerrainMeshFactory meshFactory)
        {
            this.terrainMesher = mesher;
            this.terrainGeneration = terrainGeneration;
            this.surveyPointDatabase = surveyPointDatabase;
            this.meshFactory = meshFactory;

            // Observable, so that others can follow meshes being added and removed.
            TerrainMeshes = new ObservableDictionary<string, TerrainMesh>();
            surveyPointDatabase.CollectionChanged += SurveyPointDatabaseOnCollectionChanged;
        }

        private void SurveyPointDatabaseOnCollectionChanged(object sender,
            NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            switch (notifyCollectionChangedEventArgs.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    // Each old item is cast to a name and collection pair, so the database must
                    // raise removals with pairs of that kind; any other item type throws
                    // InvalidCastException.
                    foreach (KeyValuePair<string, SurveyPointCollection> oldItem in notifyCollectionChangedEventArgs
                        .OldItems)
                    {
                        RemoveMesh(oldItem.Key);
                    }

                    break;

                case NotifyCollectionChangedAction.Reset:
                    // Copied to a list first, because RemoveMesh changes the dictionary during the
                    // loop.
                    foreach (var kv in TerrainMeshes.ToList())
                    {
                        RemoveMesh(kv.Key);
                    }

                    break;
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    break;
                // Any other action throws ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Does nothing for groups whose mesh was never requested. Otherwise the mesh is disposed
        /// before it leaves the dictionary.
        /// </summary>
        private void RemoveMesh(string name)
        {
            if (TerrainMeshes.ContainsKey(name))
            {
                TerrainMeshes[name].Dispose();
                TerrainMeshes.Remove(name);
            }
        }

        /// <summary>
        /// A null name gives null, and a name missing from the database throws ArgumentException.
        /// The lock makes the check and the creation one step, so two callers cannot create two
        /// meshes for the same name.
        /// </summary>
        public TerrainMesh GetMesh(string groupName)
        {
            if (groupName == null) return null;
            lock (TerrainMeshes)
            {
                if (TerrainMeshes.ContainsKey(groupName))
                {
                    return TerrainMeshes[groupName];
                }

                if (!surveyPointDatabase.ContainsKey(groupName))
                {
                    throw new ArgumentException("Group name does not exist");
                }

                var group = surveyPointDatabase[groupName];
                var mesh = meshFactory.Create(groupName, group, terrainMesher, terrainGeneration);

                TerrainMeshes[groupName] = mesh;

                return mesh;
            }
        }

        public ObservableDictionary<string, TerrainMesh> TerrainMeshes { get; }

        /// <summary>
        /// Disposes every mesh still in the pool when it is finalized.
        /// </summary>
        ~TerrainMeshPool()
        {
            foreach (var kv in TerrainMeshes.ToList())
            {
                RemoveMesh(kv.Key);
            }
        }
    }
}
