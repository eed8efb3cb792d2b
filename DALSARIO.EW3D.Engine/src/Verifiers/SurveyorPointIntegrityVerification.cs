/*
 * Watches every terrain mesh in the pool and reports two warnings per mesh: degenerated points,
 * and too few of the initial points kept in the mesh. The constructor subscribes to each existing
 * mesh and to the dictionary's CollectionChanged. OnCollectionChanged then attaches the handler to
 * added meshes and detaches it from removed ones. A mesh is re-checked when it reports
 * IsValueAvailable as true, and all meshes are re-checked when a KernelMonitor notification
 * arrives. Before each re-check, the outputs tied to that mesh are removed, so each mesh holds at
 * most its latest results.
 */
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Verification;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace DALSARIO.EW3D.Engine.Verifiers
{
    public class SurveyorPointIntegrityVerification : VerificationBase
    {
        private ObservableDictionary<string, TerrainMesh> TerrainMeshes { get; }
        private Kernel Kernel { get; }

        /// <summary>
        /// Existing meshes are hooked before CollectionChanged is subscribed. Meshes present at
        /// construction are not checked until they raise an IsValueAvailable change.
        /// </summary>
        public SurveyorPointIntegrityVerification( TerrainMeshPool meshPool, Kernel kernel)
        {
            TerrainMeshes = meshPool.TerrainMeshes;
            Kernel = kernel;
            RaisePropertyChanged(nameof(Kernel));
            foreach (var kvp in TerrainMeshes)
            {
                kvp.Value.PropertyChanged += OnPropertyChanged;
            }
            TerrainMeshes.CollectionChanged += OnCollectionChanged;
        }

        /// <summary>
        /// Assumes every sender is a TerrainMesh. A change to IsValueAvailable that leaves it false
        /// is ignored.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var mesh = (TerrainMesh) sender;
            if (e.PropertyName == nameof(mesh.IsValueAvailable) && mesh.IsValueAvailable)
            {
                UpdateOutputs(mesh);
            }
        }

        private void UpdateOutputs(TerrainMesh terrainMesh)
        {
            // Matches through ITerrainMeshVerificationOutput, so both output kinds for this mesh
            // are dropped before being re-evaluated.
            RemoveOutput(vo => vo is ITerrainMeshVerificationOutput c &&
                               Equals(terrainMesh, c.TerrainMesh));
            UpdateOutput(terrainMesh.IsDegenerated, new SPIntegrityOutput(terrainMesh));
            UpdateOutput(IsInsufficientVertex(terrainMesh), new InsufficientElementWarningOutput(terrainMesh, Kernel));
        }

        /// <summary>
        /// Its value is never read. OnMyPropertyChanged reacts to notifications carrying its name
        /// by re-checking every mesh.
        /// </summary>
        [Delegator(nameof(Kernel), nameof(DALSARIO.EW3D.Data.Parameters.Kernel.InsufficientVertexWarningFraction))]
        private object KernelMonitor => null;

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(KernelMonitor))
            {
                foreach (var kvp in TerrainMeshes.Values)
                {
                    UpdateOutputs(kvp);
                }
            }
        }

        /// <summary>
        /// Compares the share of initial points that ended up in the mesh against the kernel's
        /// warning fraction. True means the share is below the threshold.
        /// </summary>
        private bool IsInsufficientVertex(TerrainMesh terrainMesh)
        {
            if (terrainMesh.ActualPointInMesh / terrainMesh.InitialPointInMesh
                < Kernel.InsufficientVertexWarningFraction)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lets UpdateOutputs find both output kinds for a given mesh without knowing their
        /// concrete types.
        /// </summary>
        private interface ITerrainMeshVerificationOutput
        {
            TerrainMesh TerrainMesh { get; }
        }

        internal class SPIntegrityOutput : VerificationOutput, ITerrainMeshVerificationOutput
        {
            public TerrainMesh TerrainMesh { get; }

            public SPIntegrityOutput(TerrainMesh terrainMesh) : base(
                $"{terrainMesh.Name} contains degenerated points (ie: points that" +
                " are of the same (x,y) but different z values); degenerated points can affect the" +
                " accuracy of your cutfill results, so need to be handled", Level.Warning, null,
                "Delete all of the degenerated points; you can do this by sorting" +
                " the X or Y Surveyor Point Spread input column, and identify them and delete them")
            {
                TerrainMesh = terrainMesh;
            }

            /// <summary>
            /// Two outputs are equal when they refer to the same mesh, whatever their messages say.
            /// GetHashCode matches by hashing only the mesh.
            /// </summary>
            public override bool Equals(object obj)
            {
                return obj is SPIntegrityOutput g && Equals(TerrainMesh, g.TerrainMesh);
            }

            public override int GetHashCode()
            {
                return TerrainMesh.GetHashCode();
            }
        }

        /// <summary>
        /// The message quotes the percentage setting, while IsInsufficientVertex compares against
        /// the fraction setting.
        /// </summary>
        internal class InsufficientElementWarningOutput : VerificationOutput, ITerrainMeshVerificationOutput
        {

            public InsufficientElementWarningOutput(TerrainMesh terrainMesh, Kernel kernel) :
                base($"Surveyor point group name '{terrainMesh.Name}' Mesh vertex count is only {terrainMesh.ActualPointInMesh} out of the possible {terrainMesh.InitialPointInMesh}, it's not sufficient for accurate mesh ( < {kernel.InsufficientVertexWarningPercentage}%)", Level.Warning2, null, $"Try to use TIN method by toggling the Meshing Method in either the Parameter or RHS Terrain tab Properties, or increase the 'Survey Point Usage indicator' And inform us at support@vendor.example so that we can take a look")
            {
                TerrainMesh = terrainMesh;
            }
            public TerrainMesh TerrainMesh { get; }
            public override bool Equals(object obj)
            {
                return (obj is InsufficientElementWarningOutput f && Equals(TerrainMesh, f.TerrainMesh));
            }

            public override int GetHashCode()
            {
                return TerrainMesh.GetHashCode();
            }
        }


        /// <summary>
        /// A null NewItems or OldItems is replaced by an empty list, so add-only and remove-only
        /// changes both work. Items are cast to key/value pairs of the dictionary.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var kvp in e.NewItems?.Cast<KeyValuePair<string, TerrainMesh>>() ??
                                new List<KeyValuePair<string, TerrainMesh>>())
            {
                kvp.Value.PropertyChanged += OnPropertyChanged;
            }

            foreach (var kvp in e.OldItems?.Cast<KeyValuePair<string, TerrainMesh>>() ??
                                new List<KeyValuePair<string, TerrainMesh>>())
            {
                kvp.Value.PropertyChanged -= OnPropertyChanged;
            }
        }
    }
}
