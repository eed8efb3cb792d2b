// Stand-in for DigitalRune.Mathematics.Algebra.QuaternionF: a single-precision quaternion
// (W, and the vector part V) that describes a rotation. Own code, the members that the callers
// use.
using System;

namespace DigitalRune.Mathematics.Algebra
{
    public struct QuaternionF
    {
        public float W;
        public Vector3F V;

        public QuaternionF(float w, Vector3F v)
        {
            W = w;
            V = v;
        }

        public float Modulus => (float)Math.Sqrt(W * W + V.LengthSquared);

        /// <summary>
        /// A copy of unit length; a zero quaternion stays zero.
        /// </summary>
        public QuaternionF Normalized
        {
            get
            {
                var modulus = Modulus;
                return modulus == 0 ? this : new QuaternionF(W / modulus, V / modulus);
            }
        }

        /// <summary>
        /// The rotation of a unit quaternion as a 3x3 matrix.
        /// </summary>
        public Matrix33F ToRotationMatrix33()
        {
            float x = V.X, y = V.Y, z = V.Z, w = W;
            return new Matrix33F(
                1 - 2 * (y * y + z * z), 2 * (x * y - w * z), 2 * (x * z + w * y),
                2 * (x * y + w * z), 1 - 2 * (x * x + z * z), 2 * (y * z - w * x),
                2 * (x * z - w * y), 2 * (y * z + w * x), 1 - 2 * (x * x + y * y));
        }
    }
}
