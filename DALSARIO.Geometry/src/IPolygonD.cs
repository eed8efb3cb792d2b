using System.Collections.Generic;

namespace DALSARIO.Geometry
{
    /// <summary>
    /// Interface for common polygon operations.
    /// </summary>
    public interface IPolygonD : I2DGeometry, I1DGeometry, IGeometry
    {
        /// <summary>
        /// Gets Point List
        /// </summary>
        List<PointD> PointList { get; }

        /// <summary>
        /// Corners of polygon
        /// </summary>
        int PCount { get; }

        /// <summary>
        /// Gets the point indexed by i of the polygon.
        /// </summary>
        PointD this[int index] { get; }

        /// <summary>
        /// Returns whether or not the polygon is concave.
        /// </summary>
        bool IsConCave { get; }

        /// <summary>
        /// Returns the centroid of this polygon.
        /// </summary>
        PointD Centroid { get; }

        /// <summary>
        /// The overloads without tolerance leave the comparison tolerance to the implementer.
        /// </summary>
        bool Contains(IPolygonD other);

        bool Contains(IPolygonD other, double tolerance);

        bool Contains(PointD point);

        bool Contains(PointD point, double tolerance);

        List<LineD> GetPolyLines();

        /// <summary>
        /// Points where lineD meets the polygon's edge segments, within tolerance.
        /// </summary>
        List<PointD> IntersectOnSegment(LineD lineD, double tolerance);
    }
}
