/*
 * Offset piece for a corner: an Arc around an original vertex. ProjectToOriginal maps every point
 * on the arc back to that single vertex. Intersect dispatches on the other piece's concrete type,
 * and any other type throws NotSupportedException. The bounding box is the circle's full square
 * grown by 1 on each side. Example: centre (10,10) and radius 5 give X=4, Y=4, Width=12,
 * Height=12.
 */
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using System;
using System.Collections.Generic;

namespace DALSARIO.RenviTra.Engine.Junctions.Generating
{
    public class ParallelArc : ParallelIntersectable
    {
        PointD center;
        public ParallelArc(PointD center, Arc parallel)
        {
            this.center = center;
            ParallelItem = parallel;

            BoundingBox = new RectangleD(parallel.CenterPoint.X - parallel.Radius, parallel.CenterPoint.Y - parallel.Radius, parallel.Radius * 2, parallel.Radius * 2);
            BoundingBox.Width += 2;
            BoundingBox.X -= 1;

            BoundingBox.Height += 2;
            BoundingBox.Y -= 1;
        }

        public Arc ParallelItem { get;}

        public List<PointD> Intersect(ParallelIntersectable other)
        {
            if (other is ParallelLine parallelLine)
            {
                return ParallelItem.LineSegmentIntersection(parallelLine.ParallelItem);
            }

            if (other is ParallelArc parallelArc)
            {
                return ParallelItem.arcIntersection(parallelArc.ParallelItem);
            }

            throw new NotSupportedException("Cannot intersect line with given type");
        }

        public PointD ProjectToOriginal(PointD p)
        {
            return center;
        }

        public RectangleD BoundingBox { get; }
    }
}
