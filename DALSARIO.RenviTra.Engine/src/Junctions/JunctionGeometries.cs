/*
 * Holds the corner arc geometry of a junction side for each cross-section edge: carriageway,
 * shoulder, verge and drain reserve. An unset outer edge falls back inward. Reading
 * DrainReserveGeometry with only CWGeometry set walks drain reserve, verge, shoulder and
 * carriageway and returns CWGeometry. The result is the nearest set geometry inward, or null when
 * none is set.
 */
using DALSARIO.Geometry;

namespace DALSARIO.RenviTra.Engine.Junctions
{
    public class JunctionGeometries
    {
        public JunctionGeometry DrainReserveGeometry
        {
            get { return _drainReserveGeometry ?? VergeGeometry; }
            internal set { _drainReserveGeometry = value; }
        }
        private JunctionGeometry _drainReserveGeometry;

        public JunctionGeometry VergeGeometry
        {
            get { return _vergeGeometry ?? ShoulderGeometry; }
            internal set { _vergeGeometry = value; }
        }
        private JunctionGeometry _vergeGeometry;

        public JunctionGeometry ShoulderGeometry
        {
            get { return _shoulderGeometry ?? CWGeometry; }
            internal set { _shoulderGeometry = value; }
        }
        private JunctionGeometry _shoulderGeometry;

        public JunctionGeometry CWGeometry { get; internal set; }

    }

    /// <summary>
    /// One corner: where the arc meets each road, the roads' intersection point, the arc's centre
    /// and radius, and the chainages.
    /// </summary>
    public class JunctionGeometry
    {
        //location of this point common to minor and major road
        public PointD PointOnMajor { get; set; }

        public PointD PointOnMinor { get; set; }

        public PointD IntersectionPoint { get; set; }

        //center and radius of the arc
        public PointD ArcCenter { get; set; }

        public double ArcRadius { get; set; }

        public double ChainageOnMajor { get; set; }

        public double ChainageOnMinor { get; set; }

        /// <summary>
        /// Value equality over all seven properties; the junction generator relies on it to skip a
        /// band whose outer geometry fell back to its inner one.
        /// </summary>
        public override bool Equals(object o)
        {
            var jg = o as JunctionGeometry;
            return (jg != null) 
                   && (PointOnMajor == jg.PointOnMajor)
                   && (PointOnMinor == jg.PointOnMinor)
                   && (IntersectionPoint == jg.IntersectionPoint)
                   && (ArcCenter == jg.ArcCenter)
                   && (ArcRadius == jg.ArcRadius)
                   && (ChainageOnMajor == jg.ChainageOnMajor)
                   && (ChainageOnMinor == jg.ChainageOnMinor);
        }

        /// <summary>
        /// XOR of the same seven hashes, so geometries that are equal under Equals hash equally.
        /// </summary>
        public override int GetHashCode()
        {
            return PointOnMajor.GetHashCode() ^ PointOnMinor.GetHashCode()
                   ^ IntersectionPoint.GetHashCode()
                   ^ ArcCenter.GetHashCode() ^ ArcRadius.GetHashCode()
                   ^ ChainageOnMajor.GetHashCode() ^ ChainageOnMinor.GetHashCode();
        }
    }
}
