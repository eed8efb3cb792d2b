// Stand-in for DigitalRune.Geometry.Pose: a position and an orientation that place a shape in the
// world. Own code, the members that the callers use.
using DigitalRune.Mathematics.Algebra;

namespace DigitalRune.Geometry
{
    public partial struct Pose
    {
        public Vector3F Position;
        public Matrix33F Orientation;

        public Pose(Vector3F position) : this(position, Matrix33F.Identity)
        {
        }

        public Pose(Vector3F position, Matrix33F orientation)
        {
            Position = position;
            Orientation = orientation;
        }

        public static readonly Pose Identity = new Pose(Vector3F.Zero, Matrix33F.Identity);

        public Matrix44F ToMatrix44F() => new Matrix44F(Orientation, Position);

        public Vector3F ToWorldPosition(Vector3F localPosition) => Orientation * localPosition + Position;

        public Vector3F ToLocalPosition(Vector3F worldPosition) => Orientation.Transposed * (worldPosition - Position);
    }
}
