using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine
{
    public partial class PondPlatforms
    {
        private readonly Dictionary<Platform, List<SubPlatform2>> _subPlatforms;

        /// <param name="platformsWithSubPlatforms">each platform with its slopes; may be null.</param>
        public PondPlatforms(ElementCoordinate3D terrain, Dictionary<Platform, List<SubPlatform2>> platformsWithSubPlatforms)
            : this(terrain, platformsWithSubPlatforms?.Keys.ToList() ?? new List<Platform>())
        {
            _subPlatforms = platformsWithSubPlatforms;
        }

        /// <summary>An outer edge of a pond and what lies across it: a platform, or the terrain (no type, index -1).</summary>
        public class SurroundingEdge
        {
            public SurroundingEdge(Line3D edge, PlatformType? platformType, int platformIndex)
            {
                Edge = edge;
                PlatformType = platformType;
                PlatformIndex = platformIndex;
            }

            public Line3D Edge { get; }
            public PlatformType? PlatformType { get; }
            /// <summary>The input index of the platform across the edge.</summary>
            public int PlatformIndex { get; }
        }

        /// <summary>
        /// For each face of the pond (its top, then its slopes), the face's edges that no other
        /// face of the pond shares: the rim of the pond, with what lies across each edge.
        /// </summary>
        public Dictionary<Polygon3D, List<SurroundingEdge>> GetSurroundings(Platform pond)
        {
            var faces = new List<Polygon3D> { pond.PolyBound3D() };
            if (_subPlatforms != null && _subPlatforms.TryGetValue(pond, out var slopes))
                faces.AddRange(slopes.Select(s => new Polygon3D(s.PtList)));
            var edges = faces.ToDictionary(f => f, f => f.GetPolyLines());

            return faces.ToDictionary(face => face, face => edges[face]
                .Where(edge => !faces.Any(other => other != face && edges[other].Any(e => SameEdge(e, edge))))
                .Select(edge =>
                {
                    var across = PlatformAt(pond, (PointD)edge.MidPoint);
                    return new SurroundingEdge(edge, across?.PlatformType, across?.InputIndexReference ?? -1);
                }).ToList());
        }

        private static bool SameEdge(Line3D a, Line3D b)
        {
            bool Near(Point3D p, Point3D q) => ((PointD)p).Distance((PointD)q) <= Epsilon.Value;
            return (Near(a.StartPoint, b.StartPoint) && Near(a.EndPoint, b.EndPoint))
                || (Near(a.StartPoint, b.EndPoint) && Near(a.EndPoint, b.StartPoint));
        }

        /// <summary>Another platform whose outline, or one of whose slopes, takes in the point.</summary>
        private Platform PlatformAt(Platform pond, PointD pt)
        {
            return _platforms.FirstOrDefault(p => p != pond && (p.PolyBound().Contains(pt, Epsilon.Value)
                || (_subPlatforms != null && _subPlatforms.TryGetValue(p, out var slopes) && slopes.Any(s => s.PolyBound().Contains(pt, Epsilon.Value)))));
        }
    }
}
