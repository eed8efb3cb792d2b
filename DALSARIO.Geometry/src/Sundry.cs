using DALSARIO.Geometry.LinearAlgebra;

namespace DALSARIO.Geometry
{
    /// <summary>
    /// Which bounds count when intersecting a 3D plane with a segment: on both, only the plane,
    /// only the segment, or neither.
    /// </summary>
    public enum Plane3DSegmentIntersectionType
    {
        OnBoth,
        OnPlane,
        OnSegment,
        OnAnyway
    }

    /// <summary>
    /// defines the location an intersection could happen.
    /// </summary>
    public enum IntersectionType
    {
        /// <summary>Intersection can happen anywhere.</summary>
        Anywhere,
        /// <summary>Intersection can happen anywhere on the first line.</summary>
        OnFirstLine,
        /// <summary>Intersection can happen anywhere on the second line.</summary> 
        OnSecondLine,
        /// <summary>Intersection can happen anywhere on bothe lines.</summary>
        OnBoth
    }

    /// <summary>
    /// Line type with respect to the x axis.
    /// </summary>
    public enum LineType
    {
        /// <summary>
        /// Used to classify a line against the x axis, for example to handle vertical lines, which
        /// have no finite slope.
        /// </summary>
        Vertical,
        Horizontal,
        Slanted
    };

    /// <summary>
    /// Whether a transform is applied before (Prepend) or after (Append) the existing matrix.
    /// </summary>
    public enum MatrixOrder
    {
        Prepend,
        Append
    }

    /// <summary>
    /// Undefined covers outlines whose winding cannot be found, such as degenerate ones with zero
    /// area.
    /// </summary>
    public enum PolyDirection
    {
        Clockwise,
        CounterClockwise,
        Undefined
    }
}
