using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine
{
    public partial class PlatformInfillV2
    {
        /// <summary>
        /// Walks the closed loops of the edge graph from every platform point until all of its
        /// platform edges are handled. A loop that encloses no input platform is an infill: a
        /// region shut in by platforms (and boundaries) that no platform covers.
        /// </summary>
        private void FindInfillPolygons()
        {
            _infillMap = new Dictionary<PolygonD, Polygon3D>();
            var platforms = _inputPolies.Select(p => (PolygonD)p).ToList();
            foreach (var start in _pointMap.Values.Where(p => p.IsPlatformPoint).ToList())
            {
                while (!start.IsHandled)
                {
                    var group = FormGroup(start);
                    if (group.Count < 3 || !IsClosed(group, start))
                        continue;

                    var infill = CreatePolygon(group, TakeHighestZ);
                    var bounds = (PolygonD)infill;
                    if (infill.PtList.Count < 3 || !bounds.IsValidPolygon() || bounds.Area <= Epsilon.Value)
                        continue;
                    var inside = GetPointInPoly(bounds);
                    if (platforms.Any(p => p.Contains(inside)) || _infillMap.Keys.Any(k => k.Contains(inside)))
                        continue;
                    _infillMap.Add(bounds, infill);
                }
            }
        }

        private static bool IsClosed(List<LineData> group, PointData start)
        {
            var point = start;
            foreach (var line in group)
                point = line.GetOtherPoint(point);
            return point == start;
        }
    }
}
