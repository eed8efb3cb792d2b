/*
 * Holds an edge's ordered offset points as a read-only list, kept by reference exactly as passed
 * in.
 */
using DALSARIO.Networks.Helper;
using System.Collections.Generic;

namespace DALSARIO.Networks.EdgeGeometries
{
    public class EdgeDefinition
    {
        public IReadOnlyList<OffsetPoint> Points { get; }

        public EdgeDefinition(IReadOnlyList<OffsetPoint> points)
        {
            Points = points;
        }
    }
}
