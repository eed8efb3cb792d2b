// Stand-in for DigitalRune.Mathematics.Algebra's single-precision matrices (Matrix33F for
// rotations, Matrix44F for affine transforms): own code, the members that the callers use.
namespace DigitalRune.Mathematics.Algebra
{
    /// <summary>
    /// A 3x3 matrix given row by row.
    /// </summary>
    public struct Matrix33F
    {
        public float M00, M01, M02, M10, M11, M12, M20, M21, M22;

        public Matrix33F(float m00, float m01, float m02, float m10, float m11, float m12, float m20, float m21, float m22)
        {
            M00 = m00; M01 = m01; M02 = m02;
            M10 = m10; M11 = m11; M12 = m12;
            M20 = m20; M21 = m21; M22 = m22;
        }

        public static readonly Matrix33F Identity = new Matrix33F(1, 0, 0, 0, 1, 0, 0, 0, 1);

        /// <summary>
        /// The inverse of a rotation.
        /// </summary>
        public Matrix33F Transposed => new Matrix33F(M00, M10, M20, M01, M11, M21, M02, M12, M22);

        public static Vector3F operator *(Matrix33F m, Vector3F v) =>
            new Vector3F(m.M00 * v.X + m.M01 * v.Y + m.M02 * v.Z,
                         m.M10 * v.X + m.M11 * v.Y + m.M12 * v.Z,
                         m.M20 * v.X + m.M21 * v.Y + m.M22 * v.Z);
    }

    /// <summary>
    /// An affine transform: a 3x3 linear part and a translation (the last row is 0 0 0 1).
    /// </summary>
    public struct Matrix44F
    {
        public Matrix33F Linear;
        public Vector3F Translation;

        public Matrix44F(Matrix33F linear, Vector3F translation)
        {
            Linear = linear;
            Translation = translation;
        }

        public static Matrix44F CreateTranslation(Vector3F translation) => new Matrix44F(Matrix33F.Identity, translation);

        public Vector3F TransformPosition(Vector3F position) => Linear * position + Translation;
    }
}
