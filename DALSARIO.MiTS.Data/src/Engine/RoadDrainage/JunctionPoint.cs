/*
 * An endpoint at a T-junction geometry element on one side of the junction. Its minor-road and
 * major-road chainages are read from the element's inner geometry.
 */
using DALSARIO.Road.Engine.EntityEngines.Junctions;

namespace DALSARIO.MiTS.Data.Engine.RoadDrainage
{
    public class JunctionPoint : EndPoint
    {
        #region Constructors

        public JunctionPoint(JunctionGeometryElement geometry, bool rightSide)
        {
            Geometry = geometry;
            RightSide = rightSide;
        }

        #endregion

        #region Public Properties

        public JunctionGeometryElement Geometry { get; }

        /// <summary>
        /// Set false for a junction's left geometries and true for its right ones. RoadDrainParts
        /// passes it on when building the junction curve.
        /// </summary>
        public bool RightSide { get; }

        public override double ChainageOnMinor => Geometry.Inner.ChainageOnMinor;

        public double ChainageOnMajor => Geometry.Inner.ChainageOnMajor;

        #endregion
    }
}
