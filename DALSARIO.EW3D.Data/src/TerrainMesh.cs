/*
 * Builds a terrain surface for one survey point collection as a background calculation, and runs
 * it again whenever the generation settings, the points, or the collection's alpha level or
 * meshing method change. The constructor subscribes through weak event managers and starts the
 * first run. Calculate keeps a cached base mesh. When that mesh is null, it removes duplicate
 * points, builds an alpha shape manager, finds the allowed alpha level range and maps the
 * collection's alpha value onto a level. An alpha level change alone skips that rebuild and only
 * recomputes the mesh at the new level. An alpha mesh with no elements falls back to TIN meshing;
 * for meshing methods other than TIN, the surface is resampled on a grid inside a slightly shrunk
 * boundary.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Parameters.Design;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Extension;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Async;
using System.Collections.Specialized;
using System.Windows;
using DALSARIO.EW3D.EWEngine.MeshManipulator;

namespace DALSARIO.EW3D.Data
{
    using InterpolationTechnique = DALSARIO.CGAPINet.InterpolationTechnique;
    public class TerrainMesh : AsyncCalculation<Terrain>, IDisposable
    {
        public string Name { get; }
        private readonly SurveyPointCollection _group;
        private readonly ITerrainMesher _mesher;
        private readonly TerrainGeneration _terrainGeneration;
        /// <summary>
        /// Null means the alpha manager and alpha range must be rebuilt on the next Calculate;
        /// TotalRegenMesh sets it to null.
        /// </summary>
        private ElementCoordinate3D _baseMesh;
        private AlphaShapeManager3D _alphaManager;
        /// <summary>
        /// Index range into the alpha manager's AlphaLevels that the collection may use; the
        /// minimum is the index of the optimal alpha.
        /// </summary>
        private int _minAlpha;
        private int _maxAlpha;

        public TerrainMesh(string name, SurveyPointCollection group, ITerrainMesher mesher, TerrainGeneration terrainGeneration, BackgroundTasksManager manager) : base($"Generating survey point mesh for surface {name}", manager)
        {
            Name = name;
            _group = group;
            _mesher = mesher;
            _terrainGeneration = terrainGeneration;

            // An empty property name subscribes to every property change of the generation
            // settings.
            PropertyChangedEventManager.AddHandler(terrainGeneration, TotalRegenMesh, string.Empty);
            CollectionChangedEventManager.AddHandler(group, TotalRegenMesh);
            WeakEventManager<SurveyPointCollection, PointsChangedEventArgs>.AddHandler(group, nameof(SurveyPointCollection.PointsChanged), TotalRegenMesh);
            PropertyChangedEventManager.AddHandler(group, OnAlphaChanged, nameof(SurveyPointCollection.AlphaLevel));
            PropertyChangedEventManager.AddHandler(group, TotalRegenMesh, nameof(SurveyPointCollection.MeshingMethod));

            UpdateValueAsync();
        }

        /// <summary>
        /// Clearing the base mesh forces a full rebuild rather than only a new alpha level.
        /// </summary>
        private void TotalRegenMesh(object sender, EventArgs e)
        {
            // A MeshingMethod change on the shared settings is ignored, because Calculate reads
            // the collection's own MeshingMethod, which is subscribed separately.
            if (sender is TerrainGeneration && e is PropertyChangedEventArgs pc && pc.PropertyName == nameof(TerrainGeneration.MeshingMethod))
            {
                return;
            }

            _baseMesh = null;
            UpdateValueAsync();
        }

        /// <summary>
        /// Side of a square cell such that the bounding box of the points holds about
        /// MaxSurveyPoint cells. For example, a 100 by 400 extent with MaxSurveyPoint 10000 gives
        /// sqrt(40000 / 10000) = 2. Min and Max need a non-empty collection; Calculate calls this
        /// only after its Any check.
        /// </summary>
        private double GridSize()
        {
            var minX = _group.Min(sp => sp.X);
            var minY = _group.Min(sp => sp.Y);
            var maxX = _group.Max(sp => sp.X);
            var maxY = _group.Max(sp => sp.Y);

            return Math.Sqrt((maxX - minX) * (maxY - minY) / _terrainGeneration.MaxSurveyPoint);
        }

        /// <summary>
        /// Leaves the base mesh cached, so Calculate keeps the alpha manager and recomputes only
        /// the chosen level.
        /// </summary>
        private void OnAlphaChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateValueAsync();
        }

        /// <summary>
        /// Keeps one point from each set that the comparer treats as equal; the order of the result
        /// follows the HashSet.
        /// </summary>
        private List<Point3D> CleanSP(List<Point3D> pt3Ds)
        {
            var p3Dtc = new Point3D2DTruncateComparer(6);
            return new HashSet<Point3D>(pt3Ds, p3Dtc).ToList();
        }

        #region INFORMATION
        /// <summary>
        /// Identify if there is any duplication in survey point 
        /// </summary>
        public bool IsDegenerated { get => Get<bool>(); private set => Set(value); }
        /// <summary>
        /// Total source point in this surface
        /// </summary>
        public double InitialPointInMesh { get => Get<double>(); private set => Set(value); }

        /// <summary>
        /// Total point in mesh
        /// </summary>
        public double ActualPointInMesh => _baseMesh?.Coordinates.Count ?? 0;
        #endregion

        protected override Terrain Calculate(CalculationContext context)
        {
            // Calculate writes AlphaLevel below, so the handler is detached here to stop those
            // writes from starting another calculation. It is attached again before the mesh is
            // computed.
            PropertyChangedEventManager.RemoveHandler(_group, OnAlphaChanged, nameof(SurveyPointCollection.AlphaLevel));

            if (_baseMesh == null)
            {
                _alphaManager?.Dispose();
                _alphaManager = null;

                if (context.CancellationToken.IsCancellationRequested)
                {
                    _baseMesh = null;
                    context.CancellationToken.ThrowIfCancellationRequested();
                }
                // An empty collection gives the default Terrain and leaves no base mesh.
                if (!_group.Any())
                {
                    _baseMesh = null;
                    return default(Terrain);
                }

                var opt = _group.ToPoint3D;
                var pt3ds = CleanSP(opt);

                // True when removing duplicates dropped at least one point.
                IsDegenerated = opt.Count != pt3ds.Count;
                InitialPointInMesh = pt3ds.Count;
                _alphaManager = new AlphaShapeManager3D(pt3ds, new ClusterPointData(_terrainGeneration.UseAllSurveyorPoints, GridSize()));

                _minAlpha = _alphaManager.AlphaManager2D.AlphaLevels.IndexOf(_alphaManager.OptimalAlpha);
                _maxAlpha = _alphaManager.AlphaManager2D.AlphaLevels.Count - 1;

                if (context.CancellationToken.IsCancellationRequested)
                {
                    _baseMesh = null;
                    context.CancellationToken.ThrowIfCancellationRequested();
                }

                // Picks the first level, from the optimal one upward, whose alpha is at least the
                // stored value. With levels [1, 2, 5, 9], the optimal value 2 at index 1 and a
                // stored value of 4, the level becomes index 2. A NaN stored value matches no
                // level.
                var alpha = _group.AlphaValue;
                for (int i = _minAlpha; i <= _maxAlpha; i++)
                {
                    if (_alphaManager.AlphaManager2D.AlphaLevels[i] >= alpha)
                    {
                        _group.AlphaLevel = i;
                        _group.AlphaValue = alpha;
                        break;
                    }
                }
                // A stored value above the largest level is discarded, so the NaN branch below
                // chooses the level.
                if (_alphaManager.AlphaManager2D.AlphaLevels[_maxAlpha] < alpha)
                    _group.AlphaValue = double.NaN;
            }

            // With no usable alpha value, the current level is clamped into the allowed range and
            // its alpha is stored. For example, level 7 with a range of 1..3 becomes 3.
            if (double.IsNaN(_group.AlphaValue))
            {
                _group.AlphaLevel = XMath.Clamp(_group.AlphaLevel, _minAlpha, _maxAlpha);
                _group.AlphaValue = _alphaManager.AlphaManager2D.AlphaLevels[_group.AlphaLevel];
            }
            PropertyChangedEventManager.AddHandler(_group, OnAlphaChanged, nameof(SurveyPointCollection.AlphaLevel));

            _baseMesh = _alphaManager.ComputeAlphaLevel2(_group.AlphaLevel);

            context.CancellationToken.ThrowIfCancellationRequested();

            // An empty alpha mesh falls back to TIN meshing of all the collection's positions,
            // duplicates included. It uses a clone so the shared settings stay unchanged, and
            // reports an alpha range of 0..0.
            if (!_baseMesh.Elements.Any())
            {
                var tg = _terrainGeneration.CreateClone();
                tg.MeshingMethod = MeshingMethod.TIN;
                _baseMesh = _mesher.Mesh(_group.Select(p => p.Position), tg);
                return new Terrain(_baseMesh, GetBounds(_baseMesh), 0, 0);
            }

            var bounds = GetBounds(_baseMesh);
            context.CancellationToken.ThrowIfCancellationRequested();

            if (_group.MeshingMethod != MeshingMethod.TIN)
            {
                // The exterior and the holes are scaled by 0.99 before the grid surface is
                // generated inside them.
                bounds = new PolyHoles(bounds.Exterior.Scale(0.99), bounds.Interiors.Select(i => i.Scale(0.99)).ToList());
                // The legacy string, in upper case, must match an InterpolationTechnique name, or
                // Enum.Parse throws.
                var opt = (InterpolationTechnique)Enum.Parse(typeof(InterpolationTechnique), _terrainGeneration.InterpolationTechnique.GetLegacyString().ToUpper());
                // MeshSize is used as an area: a MeshSize of 4 gives a grid spacing of 2.
                var gridSize = Math.Sqrt(_terrainGeneration.MeshSize);
                _baseMesh = CGAPIInteropWrapper.Gen3DSurfaceWithOpening(gridSize, _baseMesh.Coordinates, opt, bounds);
            }

            context.CancellationToken.ThrowIfCancellationRequested();

            // The alpha range goes with the result so consumers know which levels are valid.
            return new Terrain(_baseMesh, bounds, _minAlpha, _maxAlpha);
        }

        private static PolyHoles GetBounds(ElementCoordinate3D mesh)
        {
            return (mesh.GetBounds());
        }

        public void Dispose()
        {
            _alphaManager?.Dispose();
        }

    }
}
