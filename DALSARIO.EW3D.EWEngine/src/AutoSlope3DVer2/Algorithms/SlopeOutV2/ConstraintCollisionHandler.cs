/*
 * Converts every constraint triangle into a polygon relative to offset. It drops polygons with
 * repeated vertices and runs SlopeConstraintCollision on the slope against the rest.
 */
using System.Linq;
using DigitalRune.Geometry.Shapes;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2
{
    internal class ConstraintCollisionHandler
    {
        public void Handle(PlanePart slope, System.Collections.Generic.ISet<Triangle> constraints,
            DALSARIO.Geometry.PointD offset)
        {
            var constraintPolys = constraints
                .Select(s => StupidConvertor.Convert(s, offset).ConvertToPoly())
                .ToList();

            // A triangle with two coincident corners has fewer distinct points than PtList
            // entries, so it is skipped.
            new SlopeConstraintCollision(slope,
                constraintPolys.Where(t => t.PtList.Distinct().Count() == t.PtList.Count)).Process();
        }
    }
}
