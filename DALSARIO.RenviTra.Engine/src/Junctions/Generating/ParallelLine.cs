/*
 * Pairs a segment of the original polyline with its offset copy. The fields are internal so
 * IntersectableCreator can move the copy's endpoints while trimming.
 */
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.RenviTra.Engine.Junctions.Generating
{
    public class ParallelLine : ParallelIntersectable
    {
        internal LineD original;
        internal LineD parallel;

        public ParallelLine(LineD original, LineD parallel)
        {
            this.original = original;
            this.parallel = parallel;

            // The box is built from the offset endpoints, padded by 1 unit on every side.
            BoundingBox = new RectangleD(parallel.StartPoint, parallel.EndPoint);
            BoundingBox.Width += 2;
            BoundingBox.X -= 1;

            BoundingBox.Height += 2;
            BoundingBox.Y -= 1;
        }

        public LineD ParallelItem { get { return parallel; } }

        public List<PointD> Intersect(ParallelIntersectable other)
        {
            PointD intersect = default;

            // Two lines give zero or one crossing; a line against an arc defers to the arc's
            // segment intersection.
            if (other is ParallelLine parallelLine)
            {
                if (parallelLine.parallel.Intersect(parallel, out intersect))
                {
                    return new List<PointD> { intersect };
                }

                return new List<PointD>();
            }

            if (other is ParallelArc parallelArc)
            {
                return parallelArc.ParallelItem.LineSegmentIntersection(parallel);
            }

            throw new NotSupportedException("Cannot intersect line with given type");
        }

        public PointD ProjectToOriginal(PointD p)
        {
            // A degenerate original, such as a short corner connector, maps every point to that
            // vertex.
            if (original.StartPoint == original.EndPoint)
            {
                return original.StartPoint;
            }

            // The position is treated as 0 at StartPoint and 1 at EndPoint, so points beyond
            // either end clamp to it. Example: 1.3 returns EndPoint, and -0.2 returns StartPoint.
            var scale = original.MapPointToLinePos(p);

            if (scale > 1)
            {
                return original.EndPoint;
            }

            if (scale < 0)
            {
                return original.StartPoint;
            }

            return original.MapPointToLine(p);
        }

        public RectangleD BoundingBox { get; }
    }
}
