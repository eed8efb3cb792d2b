/*
 * Template for building collision geometry: subclasses supply the shape, its centre and its
 * rotation. Create combines these into an EntityGeometricObject tagged with the entity kind and
 * line-segment index given at construction, calling CreateShape and CreateQuaternion again on each
 * call.
 */
using DigitalRune.Geometry;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;
using System.Windows.Media.Media3D;

namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis.CollisionDetection
{
    public abstract class EntityObjectCreation<T> where T : Shape
    {
        protected abstract Vector3F Center { get; }
        protected abstract T CreateShape();
        protected abstract QuaternionF CreateQuaternion();
        public MiTS.Common.Data.ClashingEntity EntityType { get; private set; }
        /// <summary>
        /// Stays -1 unless the constructor is given a segment index.
        /// </summary>
        public int LineSegmentIndex { get; private set; } = -1;
        public EntityObjectCreation(MiTS.Common.Data.ClashingEntity entityType, int lineSegIndex = -1)
        {
            EntityType = entityType;
            LineSegmentIndex = lineSegIndex;
        }

        public EntityGeometricObject Create()
        {
            return new EntityGeometricObject
            {
                Shape = CreateShape(),
                Pose = new Pose(Center, CreateQuaternion()),
                EntityType = this.EntityType,
                LineSegmentIndex = this.LineSegmentIndex
            };
        }
    }
}
