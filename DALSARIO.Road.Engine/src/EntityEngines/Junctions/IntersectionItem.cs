using DALSARIO.Geometry;

namespace DALSARIO.Road.Engine.EntityEngines.Junctions
{
    /// <summary>
    /// Where an edge of the minor road meets the matching edge of the major road at a junction:
    /// the contact points on each road, their chainages and the corner point.
    /// </summary>
    public abstract class IntersectionItem
    {
        public double ChainageOnMajor { get; set; }

        public double ChainageOnMinor { get; set; }

        public Point3D PointOnMajor { get; set; }

        public Point3D PointOnMinor { get; set; }

        public Point3D IntersectionPoint { get; set; }
    }

    /// <summary>
    /// A sharp corner: both edges meet at the intersection point.
    /// </summary>
    public class IntersectionPoint : IntersectionItem
    {
    }

    /// <summary>
    /// A corner rounded by an arc that touches the major edge at PointOnMajor and the minor edge
    /// at PointOnMinor.
    /// </summary>
    public class IntersectionCurve : IntersectionItem
    {
        public PointD ArcCenter { get; set; }

        public double ArcRadius { get; set; }
    }
}
