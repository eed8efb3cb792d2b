/*
 * Common contract for offset pieces: intersecting each other, mapping points back to the original
 * polyline, and exposing a bounding box.
 */
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using System.Collections.Generic;

namespace DALSARIO.RenviTra.Engine.Junctions.Generating
{
    public interface ParallelIntersectable
    {
        List<PointD> Intersect(ParallelIntersectable other);

        PointD ProjectToOriginal(PointD p);

        RectangleD BoundingBox { get; }
    }
}
