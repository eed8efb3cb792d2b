/*
 * Wraps a gPoint for a quad tree, giving it a fixed square bound and equality based on the point.
 */
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;

using System;
using VectorDraw.Geometry;

namespace DALSARIO.VectorDrawUtilities.CustomObjects
{
    public class gPointQuadObject : IQuadObject
    {
        public gPoint Point { get; private set; }

        public gPointQuadObject(gPoint point)
        {
            Point = point;
        }

        /// <summary>
        /// This is a 200 by 200 square centred on the point; for example, (50, 10) spans (-50, -90)
        /// to (150, 110).
        /// </summary>
        public RectangleD Bounds => new RectangleD(Point.x - 100, Point.y - 100, 200, 200);

        public event EventHandler BoundsChanged
        {
            add { }
            remove { }
        }

        public override bool Equals(object obj)
        {
            var o = obj as gPointQuadObject;
            return o != null && object.Equals(Point, o.Point);
        }

        public override int GetHashCode() => Point != null ? Point.GetHashCode() : 0;
    }
}
