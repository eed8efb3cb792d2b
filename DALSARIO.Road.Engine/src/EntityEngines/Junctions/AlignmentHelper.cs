using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Road.Data.Entities.Junctions;

namespace DALSARIO.Road.Engine.EntityEngines.Junctions
{
    /// <summary>
    /// Keeps the junction end of a T-junction's minor road on the major road's centre line.
    /// </summary>
    public class AlignmentHelper
    {
        private readonly RoadStringEngine _minor;
        private readonly RoadStringEngine _major;
        private readonly JunctionT _junction;

        public AlignmentHelper(RoadStringEngine minor, RoadStringEngine major, JunctionT junction)
        {
            _minor = minor;
            _major = major;
            _junction = junction;
        }

        /// <summary>
        /// Moves the minor road's end point to where the line of its end segment meets the major
        /// road's centre line. An end that no longer reaches the major road is left where it is.
        /// </summary>
        public void UpdateAlignment()
        {
            var points = _minor.HorizontalAlignment.Points;
            if (points.Count < 2 || _major.HorizontalAlignment.Points.Count < 2) return;
            var end = _junction.AtStartOfMinor ? points.First() : points.Last();
            var found = new PotentialJunctionDetection(null).FindPotential(end.Position, _major, _minor, _junction.AtStartOfMinor);
            if (found == null) return;
            var target = _major.Geometries.GetPointOnMarkedStringLine(found.InitialIntersectionChainage).ToPointD();
            if (target.Distance(end.Position) > 1e-6) end.Position = target;
        }
    }
}
