/*
 * Turns an end area's segments into numbered cut lines: the start line of each segment, then the
 * end line of the last segment.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.Data.Volume
{
    public static class EndAreaDefHelper
    {
        public static IEnumerable<CutLine> GetCutlines(this IEndAreaDefinition endArea)
        {
            var segments = endArea.GetSegments().ToList();

            // n segments give n + 1 cut lines indexed 0 to n, so 3 segments give 4. No segments
            // give an empty array. ToArray fixes the indexes once.
            return 
            segments
                .Select(s=>s.From.Line)
                .Concat(segments.Any() ? new[] {segments.Last().To.Line} : Enumerable.Empty<LineD>())
                .Select((l, i)=>new EndAreaCutLine(l, endArea, i))
                .ToArray();
        }
        
    }
}
