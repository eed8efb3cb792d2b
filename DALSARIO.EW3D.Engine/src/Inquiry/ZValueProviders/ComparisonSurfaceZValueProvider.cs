/*
 * Supplies terrain Z values from the comparison surface named by an AnalysisSurfaceProvider,
 * looking the mesh up by name in a TerrainMeshPool. When IsAvailable changes, the handler rebuilds
 * the finder from the loaded mesh (or clears it) and raises UpdateRequested before passing the
 * change to the base class.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.EW3D.Data.Operation;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using System;
using System.ComponentModel;
using DALSARIO.MiTS.Common.Data.Async;

namespace DALSARIO.EW3D.Engine.Inquiry.ZValueProviders
{
    public class ComparisonSurfaceZValueProvider : TerrainZValueProviderBase
    {
        /// <summary>
        /// Stays null until an IsAvailable change arrives with the mesh loaded, and is replaced on
        /// every later IsAvailable change.
        /// </summary>
        private IZValueFinder _zValueFinder;
        private readonly TerrainMeshPool _terrainMeshPool;

        public AnalysisSurfaceProvider AnalysisSurfaceProvider { get; }

        protected override IZValueFinder ZValueFinder => _zValueFinder;
        public override string Key => "ComparisonSurface";

        [Delegator(nameof(ComparisonMesh), nameof(ComparisonMesh.IsValueAvailable))]
        public override bool IsAvailable => ComparisonMesh?.IsValueAvailable == true;

        public override event EventHandler UpdateRequested;

        [Delegator(nameof(AnalysisSurfaceProvider), nameof(AnalysisSurfaceProvider.ComparisonSurface))]
        private TerrainMesh ComparisonMesh => AnalysisSurfaceProvider != null && AnalysisSurfaceProvider.ComparisonSurface != "Platform"
            ? _terrainMeshPool.GetMesh(AnalysisSurfaceProvider.ComparisonSurface)
            : null;

        public ComparisonSurfaceZValueProvider(AnalysisSurfaceProvider analysisSurfaceProvider, TerrainMeshPool terrainMeshPool)
        {
            _terrainMeshPool = terrainMeshPool;
            AnalysisSurfaceProvider = analysisSurfaceProvider;
            RaisePropertyChanged(nameof(AnalysisSurfaceProvider));
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // The finder is rebuilt before the base handler runs, so listeners notified by the
            // base class already see the new finder, or null when unavailable.
            if (args.PropertyName == nameof(IsAvailable))
            {
                // ComparisonMesh is read only when IsAvailable is true, so it is not null here.
                _zValueFinder = IsAvailable
                ? new ElementCoordZValueFinder(ComparisonMesh.GetValue().Mesh)
                : null;
                // Raised for both directions of the change, so listeners also hear when values
                // stop being available.
                UpdateRequested?.Invoke(this, EventArgs.Empty);
            }
            base.OnMyPropertyChanged(sender, args);
        }
    }
}
