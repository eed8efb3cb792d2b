using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine
{
    /// <summary>
    /// Checks that pond platforms can hold water: all round its outline a pond must lie no higher
    /// than what surrounds it there, a neighbouring platform whose outline takes in that point, else
    /// the terrain.
    /// </summary>
    public partial class PondPlatforms
    {
        private const double LevelTolerance = 1e-6;

        private readonly ElementCoordZValueFinder _terrain;
        private readonly List<Platform> _platforms;

        /// <param name="terrain">may be null: then only the neighbouring platforms count.</param>
        public PondPlatforms(ElementCoordinate3D terrain, List<Platform> platforms)
        {
            _terrain = terrain == null ? null : new ElementCoordZValueFinder(terrain);
            _platforms = platforms;
        }

        /// <summary>
        /// The pond platforms that rise above their surroundings at some outline point.
        /// </summary>
        public IEnumerable<Platform> Check()
        {
            return _platforms.Where(p => p.PlatformType == PlatformType.Pond && !IsBelowSurroundings(p));
        }

        private bool IsBelowSurroundings(Platform pond)
        {
            foreach (var pt in pond.PolyBound().PointList)
            {
                var around = SurroundingLevel(pond, pt);
                if (!double.IsNaN(around) && pond.GetZ(pt) > around + LevelTolerance)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// NaN where nothing surrounds the point.
        /// </summary>
        private double SurroundingLevel(Platform pond, PointD pt)
        {
            var neighbour = _platforms.FirstOrDefault(p => p != pond && p.PlatformType != PlatformType.Pond && p.PolyBound().Contains(pt, out _, Epsilon.Value));
            if (neighbour != null)
                return neighbour.GetZ(pt);
            return _terrain?.FindZ(pt) ?? double.NaN;
        }
    }
}
