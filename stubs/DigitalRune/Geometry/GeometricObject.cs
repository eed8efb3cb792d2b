// Stand-in for DigitalRune.Geometry's geometric objects (IGeometricObject, GeometricObject): a
// shape placed in the world by a pose and scaled. Own code, the members that the callers use.
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;

namespace DigitalRune.Geometry
{
    public interface IGeometricObject
    {
        Shape Shape { get; }

        Pose Pose { get; }

        Vector3F Scale { get; }
    }

    public partial class GeometricObject : IGeometricObject
    {
        public GeometricObject(Shape shape) : this(shape, Pose.Identity)
        {
        }

        public GeometricObject(Shape shape, Pose pose) : this(shape, new Vector3F(1, 1, 1), pose)
        {
        }

        public GeometricObject(Shape shape, Vector3F scale, Pose pose)
        {
            Shape = shape;
            Scale = scale;
            Pose = pose;
        }

        public Shape Shape { get; set; }

        public Pose Pose { get; set; }

        public Vector3F Scale { get; set; }
    }
}
