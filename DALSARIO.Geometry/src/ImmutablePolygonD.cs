using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Geometry
{ 
/// <summary>
/// A 2D (X,Y)polygon enforcing counter-clockwise ordering
/// </summary>
public class ImmutablePolygonD : IPolygonD
{
        /// <summary>
        /// Points of the polygon, should never be directly modified outside, use PointList
        /// </summary>
        private readonly PolygonD _internal;

    /// <summary>
    /// Create an PolygonD from existing list of points
    /// </summary>
    /// <param name="points"></param>
    public ImmutablePolygonD(params PointD[] points)
            : this(points.ToList())
    {

    }

    /// <summary>
    /// Builds from the source's point list, and the list constructor copies it again, so later
    /// edits to the source do not reach this instance.
    /// </summary>
    public ImmutablePolygonD(PolygonD source) : this(source.PointList)
        {

        }

    /// <summary>
    /// Create an PolygonD from existing list of points
    /// </summary>
    /// <param name="points"></param>
        public ImmutablePolygonD(List<PointD> points)
    {
            // Copying before normalising to counter-clockwise keeps the caller's list out of the
            // internal state. The left-side containment test depends on this ordering.
            _internal = new PolygonD(points.ToList()).ReturnCounterClockWise();

    }


    /// <summary>
    /// List of points in this instance of PolygonD, points are stored in counter-clockwise order
    /// </summary>
    public List<PointD> PointList => _internal.PointList.ToList();

    /// <summary>
    /// The size of the point list.
    /// </summary>
    public int PCount => _internal.PCount;

    /// <summary>
    /// Finds a point in the point list by index (zero based).
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public PointD this[int index] => PointList[index];

        /// <summary>
        /// Cached on first use; safe only because the points never change after construction.
        /// </summary>
        private bool? _isConcave;
        /// <summary>
        /// True if this polygon contains any point that will cause it to be concave
        /// </summary>
        public bool IsConCave
        {
            get
            {
                if (!_isConcave.HasValue)
                {
                    _isConcave = _internal.IsConCave;
                }
                return _isConcave.Value;
            }
        }

        /// <summary>
        /// Cached like IsConCave. A racing first access can compute it twice, but yields the same
        /// value.
        /// </summary>
        private PointD? _centroid;
    /// <summary>
    /// Average of all Points
    /// </summary>
    public PointD Centroid
    {
        get
        {
            if (!_centroid.HasValue)
            {
                _centroid = _internal.Centroid;
            }

            return _centroid.Value;
        }
    }

    /// <summary>
    /// Expand or compress a polygon
    /// </summary>
    /// <param name="thickness">Dont provide thickness more than three times the maximum length
    /// Always counter-clockwise,
    /// Does not work on concave points*/</param>
    public I2DGeometry PadNative(double thickness)
    {
        return Pad(thickness);
    }

        /// <summary>
        /// Lazily cached. The same instance is returned to every caller, so callers must not mutate
        /// it.
        /// </summary>
        private RectangleD _bound;
    /// <summary>
    /// Creates a rectangle in which this entire polygon is bound;
    /// </summary>
    /// <returns></returns>
    public RectangleD RectBound()
    {
            return _bound ?? (_bound = _internal.RectBound());
        }


    /// <summary>
    /// Calculates the area of the polygon
    /// </summary>
    public double Area => _internal.Area;

        /// <summary>
        /// Lazily cached shared list. Mutating the returned list would change later containment
        /// results.
        /// </summary>
        private List<LineD> _lines;

    /// <summary>
    /// Generates and returns a list of the lines for all of the polygon's points.
    /// </summary>
    /// <returns></returns>
    public List<LineD> GetPolyLines()
    {
            return _lines ?? (_lines = _internal.GetPolyLines());
    }

    /// <summary>
    /// A and B A could be Convex, Concave or intersecting lines.
    /// This algorithm is improperly trying to be be clever:
    /// Contains->OnEdge, Contains->Outside
    /// and barely working
    /// </summary>
    /// <param name="other">Something to test on 2D space for containment</param>
    /// <returns></returns>
    public bool Contains(IPolygonD other)
    {
        // Uses the fixed default rather than the current shared Epsilon.Value.
        return Contains(other, Epsilon.DefaultValue);
    }

        /// <summary>
        /// A and B A could be Convex, Concave or intersecting lines.
        /// This algorithm is improperly trying to be be clever:
        /// Contains->OnEdge, Contains->Outside
        /// and barely working
        /// </summary>
        /// <param name="other">Something to test on 2D space for containment</param>
        /// <returns></returns>
        public bool Contains(IPolygonD other, double tolerance)
        {
            // The left-of-every-edge test holds only for convex shapes, so concave polygons defer
            // to the general algorithm.
            if (IsConCave)
            {
                return _internal.Contains(other,tolerance);
            }
            return ConvexContains(other, tolerance);
        }

        /// <summary>
        /// For a convex polygon, all vertices inside means the whole other polygon is inside, so
        /// only its points are tested.
        /// </summary>
        private bool ConvexContains(IPolygonD poly, double tol)
    {
        // Trivial Check: No point can be outside of the polygon itself
        return poly.PointList.All(pt => ConvexContains(pt, tol));
    }

    /// <summary>
    /// Returns true if a point is contained inside a polygon.
    /// </summary>
    /// <param name="pt"></param>
    /// <returns></returns>
    public bool Contains(PointD pt)
    {
        // Uses the fixed default tolerance, not the current shared Epsilon.Value.
        return Contains(pt, Epsilon.DefaultValue);
    }

        public bool Contains(PointD pt, double tolerance)
        {
            // The cheap bounding-box rejection runs before the per-edge or general test.
            if (!RectBound().ContainsInclusive(pt, tolerance)) return false;
            if (IsConCave)
            {
                return _internal.Contains(pt, tolerance);
            }
            return ConvexContains(pt, tolerance);
        }

        /// <summary>
        /// Relies on counter-clockwise order: an interior point lies to the left of every edge.
        /// Points on an edge pass within tolerance.
        /// </summary>
        public bool ConvexContains(PointD point, double tol)
    {
        var lines = GetPolyLines();

        // An empty edge list makes All return true.
        return lines.All(l => IsPtOnLeftSideEx(l, point, tol));
    }

        /// <summary>
        /// Cross product sign: negative means right of a→b. The tolerance applies to the cross
        /// product, which scales with edge length, not to a distance.
        /// </summary>
        private bool IsPtOnRightSideEx(LineD line, PointD point, double tol)
        {
            var a = line.StartPoint;
            var b = line.EndPoint;
            return (b.X - a.X) * (point.Y - a.Y) - (b.Y - a.Y) * (point.X - a.X) < tol;
        }

        private bool IsPtOnLeftSideEx(LineD line, PointD point, double tol)
        {
            var a = line.StartPoint;
            var b = line.EndPoint;
            // Cross product of (b-a) and (p-a) is positive on the left. Allowing -tol admits
            // points on or slightly past the edge; e.g. a=(0,0), b=(10,0), p=(5,-0.0005) gives
            // -0.005, which passes for tol 0.01.
            return (b.X - a.X) * (point.Y - a.Y) - (b.Y - a.Y) * (point.X - a.X) > (tol * -1);
        }

   

        /// <summary>
        /// Get a list of all points along the given line that intersect this polygon.
        /// </summary>
        /// <param name="lineD"></param>
        /// <returns></returns>
        public List<PointD> IntersectOnSegment(LineD lineD, double tolerance)
        {
            return _internal.IntersectOnSegment(lineD,tolerance);

        }

        /// <summary>
        /// Offset this polygon to a position
        /// </summary>
        /// <param name="point">Position to move to</param>
        public PolygonD Translate(PointD point)
        {
            return _internal.Translate(point);

        }

        /// <summary>
        /// Offset this polygon to a position
        /// </summary>
        /// <param name="point">Position to move to</param>
        public I2DGeometry TranslateNative(PointD point)
        {
            return Translate(point);
        }

        /// <summary>
        /// Rotates the polygon around its origin.
        /// Do not rotate more than 180 degrees for concave polygons.
        /// </summary>
        /// <param name="angleR">rotation angle, in radians</param>
        public PolygonD Rotate(double angleR)
        {
            return _internal.Rotate(angleR);
        }

    /// <summary>
    /// Expand or compress a polygon
    /// </summary>
    /// <param name="thickness">Do not provide thickness more than three times the maximum length
    /// Always counter-clockwise,
    /// Does not work on concave points*/</param>
    public PolygonD Pad(double thickness)
    {
            return _internal.Pad(thickness);

        }
    }
}
