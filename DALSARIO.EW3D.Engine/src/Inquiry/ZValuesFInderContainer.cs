/*
 * Supplies a ground-height finder for a terrain mesh as a background calculation: an
 * ElementCoordZValueFinder over the terrain's mesh when it has coordinates, otherwise a
 * VoidZValueFinder that returns NaN. The calculation starts at construction and restarts whenever
 * the wrapped mesh reports availability again; a null mesh is never calculated.
 */
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Async;
using System.Collections.Generic;
using DALSARIO.Library.Mvvm;
using System.ComponentModel;
using System.Linq;

namespace DALSARIO.EW3D.Engine.Inquiry
{
    public class ZValuesFinderContainer : AsyncCalculation<IZValueFinder>
    {
        public delegate ZValuesFinderContainer Factory(TerrainMesh mesh);

        private readonly TerrainMesh _mesh;
        public ZValuesFinderContainer(TerrainMesh mesh, BackgroundTasksManager manager) : base("Initiating ground level detection", manager)
        {
            _mesh = mesh;
            if (mesh != null)
            {
                IsValueAvailable = _mesh.IsValueAvailable;
                PropertyChangedEventManager.AddHandler(mesh, OnIsAvailableChanged, nameof(IsValueAvailable));
                UpdateValueAsync();
            }
        }

        /// <summary>
        /// Every change marks the finder stale first, and it is recalculated only once the mesh is
        /// available again.
        /// </summary>
        private void OnIsAvailableChanged(object sender, System.EventArgs e)
        {
            IsValueAvailable = false;
            if (_mesh.IsValueAvailable)
            {
                UpdateValueAsync();
            }
        }

        protected override IZValueFinder Calculate(CalculationContext context)
        {
            if (_mesh.TryGetValue(out var terrain))
            {
                if (terrain.Mesh?.Coordinates != null)
                {
                    return new ElementCoordZValueFinder(terrain.Mesh);
                }
            }
            return new VoidZValueFinder();
        }

        /// <summary>
        /// Answers every query without a mesh: each height is NaN and the triangle index is -1, the
        /// same not-found index that callers such as FindSoilProfileDepth test after FindZ.
        /// </summary>
        public class VoidZValueFinder : IZValueFinder
        {
            public List<double> FindZ(params PointD[] pointDs)
            {
                return FindZ(pointDs.ToList());
            }

            public List<double> FindZ(List<PointD> pointList)
            {
                return pointList.Select(FindZ).ToList();
            }

            public double FindZ(PointD pt, out int triangleIndex)
            {
                triangleIndex = -1;
                return double.NaN;
            }

            public double FindZ(PointD pt)
            {
                return double.NaN;
            }
        }
    }
}
