/*
 * A DigitalRune geometric object tagged with entity type, segment index and source clash object,
 * so collision contacts can be traced back to their pipe.
 */
using DigitalRune.Geometry;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Data.Engine.ClashAnalysis.Data;

namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis.CollisionDetection
{
    public class EntityGeometricObject : GeometricObject
    {
        #region Properties

        public ClashingEntity EntityType { get; set; }
        public int LineSegmentIndex { get; set; }
        public IClash OriginalObject { get; set; }
        #endregion
    }
}
