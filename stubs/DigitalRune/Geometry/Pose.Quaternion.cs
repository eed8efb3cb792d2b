// Stand-in for DigitalRune.Geometry.Pose: the constructor that takes the orientation as a
// quaternion. Own code.
using DigitalRune.Mathematics.Algebra;

namespace DigitalRune.Geometry
{
    public partial struct Pose
    {
        public Pose(Vector3F position, QuaternionF orientation) : this(position, orientation.Normalized.ToRotationMatrix33())
        {
        }
    }
}
