// Stand-in for DigitalRune.Geometry.GeometricObject: the parameterless constructor (no shape yet,
// identity pose, unit scale); the caller sets Shape and Pose afterwards. Own code.
namespace DigitalRune.Geometry
{
    public partial class GeometricObject
    {
        public GeometricObject() : this(null)
        {
        }
    }
}
