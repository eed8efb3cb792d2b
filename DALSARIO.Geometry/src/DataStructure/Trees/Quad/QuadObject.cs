/*
 * Wraps points, line segments, polylines, polygons and mesh elements as IQuadObject items whose
 * Bounds is an axis-aligned RectangleD, for placement in a quad tree. Each shape class works out
 * its rectangle once, in its constructor, and returns that stored value from then on. QuadObject
 * exposes the value through Bounds by calling the abstract GetBoundary. Line and polyline
 * rectangles replace a zero width or height with a buffer, so shapes that run parallel to an axis
 * still get an area.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Geometry.DataStructure.Trees.Quad
{
    public abstract class QuadObject : IQuadObject
    {
        protected abstract RectangleD GetBoundary();

        public object Data { get; set; }

        /// <summary>
        /// Handlers are discarded and never raised, which fits the fact that every rectangle here
        /// is fixed once it is constructed.
        /// </summary>
        public event EventHandler BoundsChanged
        {
            add { }
            remove { }
        }
        

        public RectangleD Bounds => GetBoundary();
    }

    public class PointDQuadObject : QuadObject
    {
        private readonly RectangleD _bounds;

        /// <summary>
        /// The point's coordinates are passed as the rectangle's X and Y, and size gives its width
        /// and height, so the box is not centred on the point.
        /// </summary>
        public PointDQuadObject(PointD point, Tuple<double, double> size)
        {
            Point = point;
            _bounds = new RectangleD(point.X, point.Y, size.Item1, size.Item2);
        }

        public PointD Point { get; private set; }

        protected override RectangleD GetBoundary()
        {
            return _bounds;
        }
    }

    public class LineDQuadObject : QuadObject
    {
        private readonly RectangleD _boundary;

        /// <summary>
        /// Uses a default buffer of 10.0 for lines that run parallel to an axis.
        /// </summary>
        public LineDQuadObject(LineD edge) : this(edge, 10.0)
        {
        }

        public LineDQuadObject(LineD edge, double buffer)
        {
            Edge = edge;
            _boundary = QueryBoundary(edge, buffer);
        }


        /// <summary>
        /// The buffer only replaces a zero extent and is never added around a sloped line. Example:
        /// from (2,5) to (8,5) gives x=2, y=5, width 6, and height 0, which is replaced by the
        /// buffer, so with 10.0 the box is 6 by 10.
        /// </summary>
        public static RectangleD QueryBoundary(LineD edge, double bufferZone)
        {
            var x = Math.Min(edge.StartPoint.X, edge.EndPoint.X);
            var y = Math.Min(edge.StartPoint.Y, edge.EndPoint.Y);

            var width = Math.Abs(edge.StartPoint.X - edge.EndPoint.X);
            width = width == 0 ? bufferZone : width;

            var height = Math.Abs(edge.StartPoint.Y - edge.EndPoint.Y);
            height = height == 0 ? bufferZone : height;

            return new RectangleD(x, y, width, height);
        }

        protected override RectangleD GetBoundary()
        {
            return _boundary;
        }

        public LineD Edge { get; private set; }
    }

    public class PolylineDQuadObject : QuadObject
    {
        private readonly RectangleD _boundary;

        public PolyLineD PolyLineD { get; }

        public PolylineDQuadObject(PolyLineD polyLineD) : this(polyLineD, 10.0)
        {

        }

        public PolylineDQuadObject(PolyLineD polyLineD, double bufferZone)
        {
            this.PolyLineD = polyLineD;
            _boundary = QueryBoundary(polyLineD, bufferZone);
        }

        private static RectangleD QueryBoundary(PolyLineD edge, double bufferZone)
        {
            // Each bound scans all points separately, so the work is four passes over Points.
            var minx = XMath.Min(edge.Points.Select(pt => pt.X));
            var miny = XMath.Min(edge.Points.Select(pt => pt.Y));
            var maxx = XMath.Max(edge.Points.Select(pt => pt.X));
            var maxy = XMath.Max(edge.Points.Select(pt => pt.Y));

            // Example: points (0,0), (4,0) and (9,0) give width 9 and height 0, so the height
            // becomes bufferZone.
            var width = Math.Abs(maxx - minx);
            width = width == 0 ? bufferZone : width;

            var height = Math.Abs(maxy - miny);
            height = height == 0 ? bufferZone : height;

            return new RectangleD(minx, miny, width, height);
        }

        protected override RectangleD GetBoundary()
        {
            return _boundary;
        }
    }

    public class PolygonDQuadObject : QuadObject
    {
        private readonly RectangleD boundary;
        public PolygonDQuadObject(IPolygonD polygon)
        {
            Polygon = polygon;
            // The polygon's own RectBound is used with no buffer, unlike the line and polyline
            // boxes.
            boundary = polygon.RectBound();
        }

        protected override RectangleD GetBoundary()
        {
            return boundary;
        }

        public IPolygonD Polygon { get; private set; }
    }

    /// <summary>
    /// Stores indices into a shared point list instead of geometry and implements IQuadObject
    /// directly; only X and Y of each Point3D shape the box, and Z is ignored.
    /// </summary>
    public class ElementQuadObject : IQuadObject
    {
        /// <summary>
        ///     List of indices into the points that make up the element.
        /// </summary>
        public IList<int> PointIndices { get; private set; }

        public int ElementIndex { get; set; }

        public ElementQuadObject(IList<Point3D> allPoints, IList<int> pointIndices, int elementIndex) : this(allPoints,
            pointIndices)
        {
            this.ElementIndex = elementIndex;
        }

        public ElementQuadObject(IList<Point3D> allPoints, IList<int> pointIndices)
        {
            // Without at least one point the bounds would stay at the infinities below.
            if (pointIndices.Any() == false) throw new ArgumentException("Element must have points");
            PointIndices = pointIndices;

            // find bounds values
            var lowX = double.PositiveInfinity;
            var lowY = double.PositiveInfinity;
            var highX = double.NegativeInfinity;
            var highY = double.NegativeInfinity;
            // Every index must be valid for allPoints, because it is used directly as an index.
            foreach (var index in pointIndices)
            {
                var p = allPoints[index];
                if (p.X < lowX) lowX = p.X;
                if (p.X > highX) highX = p.X;
                if (p.Y < lowY) lowY = p.Y;
                if (p.Y > highY) highY = p.Y;
            }

            // Built from a min corner and a max corner, not from an origin and size, and with no
            // buffer, so a single point gives a zero-size box.
            this.Bounds = new RectangleD(new PointD(lowX, lowY), new PointD(highX, highY));
        }

        public RectangleD Bounds { get; }

        public event EventHandler BoundsChanged
        {
            add
            {
            }
            remove
            {
            }
        }
    }
}
