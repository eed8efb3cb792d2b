/*
 * Holds what a slope collides with, split by kind: constraint triangles, wall polygons keyed by
 * their 3D outline, and other slope parts; the sets discard duplicates.
 */
using System.Collections.Generic;
using DigitalRune.Geometry.Shapes;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWData;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2
{
    internal class CollisionCollection
    {
        public readonly ISet<Triangle> Constraints = new HashSet<Triangle>();
        public readonly Dictionary<Polygon3D, PolygonD> Walls = new Dictionary<Polygon3D, PolygonD>();
        public readonly ISet<PlanePart> Slopes = new HashSet<PlanePart>();
    }
}
