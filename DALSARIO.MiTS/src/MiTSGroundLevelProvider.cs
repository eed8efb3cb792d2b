using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Engine;
using DALSARIO.EW3D.Engine.Inquiry.ZValueProviders;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Data;

namespace DALSARIO.MiTS
{
    /// <summary>
    /// The ground under the open project's networks, from its earthworks: the level of a computed
    /// platform (PL) where one covers the point, else the terrain's (GL). Points are in mm, as drawn;
    /// levels in m, as the networks take them.
    /// </summary>
    public class MiTSGroundLevelProvider : IGroundLevelProvider
    {
        private readonly ZValueProviderSelector<IZValueProvider> _ground;

        public MiTSGroundLevelProvider(CurrentTerrainMeshContainer terrain, IEW3DResults results)
        {
            _ground = new ZValueProviderSelector<IZValueProvider>(new IZValueProvider[] { new PlatformOutputZValueProvider(results), new BaseSurfaceZValueProvider(terrain) }, "PL/GL");
            _ground.UpdateRequested += (sender, e) => LevelChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The platforms always answer, so the ground is there when the terrain's mesh is.
        /// </summary>
        public bool IsAvailable => _ground.IsAvailable;

        public double LevelAt(PointD point, HeightPreference preference) =>
            _ground.TryGetZ(point, out var z, preference) ? z / 1000 : double.NaN;

        public List<double> LevelAt(List<PointD> pts, HeightPreference preference) => pts.Select(p => LevelAt(p, preference)).ToList();

        public event EventHandler LevelChanged;
    }
}
