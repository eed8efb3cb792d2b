/*
 * Builds and applies 4x4 homogeneous transforms stored row-major as double[4,4], with points
 * treated as column vectors with w = 1. translate3, scale3 and rotate3 each build a step matrix
 * and left-multiply it onto the shared theMatrix, so each call acts after the ones before it. The
 * instance TransFormPoints overloads then apply theMatrix to points. Static helpers invert a
 * matrix through its adjugate and determinant, apply any given matrix to points, copy matrices,
 * and flatten them to 16-element arrays and back.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Utilities.Extension;


namespace DALSARIO.Geometry
{
    public class MatrixOperation
    {

        /// <summary>
        /// Starts as all zeros, so it must be set to identity with matrix4x4SetIdentity before
        /// translate3, scale3 or rotate3; otherwise every product they compose stays zero.
        /// </summary>
        public double[,] theMatrix = new double[4, 4];

        #region private function
        /// <summary>
        /// Determinant of the 2x2 matrix with rows (a, b) and (c, d).
        /// </summary>
        private static double det2x2(double a, double b, double c, double d)
        {
            return (double)(a * d - b * c);
        }
        /// <summary>
        /// Determinant of the 3x3 matrix whose rows are (a1,a2,a3), (b1,b2,b3) and (c1,c2,c3),
        /// expanded along its first column.
        /// </summary>
        private static double det3x3(double a1, double a2, double a3, double b1, double b2, double b3, double c1, double c2, double c3)
        {
            return a1 * det2x2(b2, b3, c2, c3) - b1 * det2x2(a2, a3, c2, c3) + c1 * det2x2(a2, a3, b2, b3);
        }
        #endregion

        /// <summary>
        /// Copies all 16 entries, so both arrays must be at least 4x4.
        /// </summary>
        public static void CopyMatrix(double[,] src, double[,] dest)
        {
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    dest[i, j] = src[i, j];
                }
            }
        }

        /// <summary>
        /// Computes the inverse as the adjugate divided by the determinant into a new array,
        /// leaving m unchanged.
        /// </summary>
        public static double[,] Inverse(double[,] m)
        {
            double[,] retVal = new double[4, 4];
            try
            {
                Adjoint(m, retVal);

                // Adjoint only reads m, so the determinant can still be taken after retVal has
                // been filled.
                double det = Determinant(m);
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 4; j++)
                        retVal[i, j] /= det;
                }
            }
            catch (Exception)
            {

            }
            return retVal;
        }



        /// <summary>
        /// Fills retVal with the adjugate of m: entry [r, c] is the signed 3x3 minor of m with row
        /// c and column r removed, so the cofactors land transposed and dividing by the determinant
        /// gives the inverse. m2 holds m[3,0] because the name m is taken by the parameter.
        /// </summary>
        private static void Adjoint(double[,] m, double[,] retVal)
        {
            double a = m[0, 0];
            double b = m[0, 1];
            double c = m[0, 2];
            double d = m[0, 3];
            double e = m[1, 0];
            double f = m[1, 1];
            double g = m[1, 2];
            double h = m[1, 3];
            double i = m[2, 0];
            double j = m[2, 1];
            double k = m[2, 2];
            double l = m[2, 3];
            double m2 = m[3, 0];
            double n = m[3, 1];
            double o = m[3, 2];
            double p = m[3, 3];

            retVal[0, 0] = det3x3(f, g, h, j, k, l, n, o, p);
            retVal[0, 1] = -det3x3(b, c, d, j, k, l, n, o, p);
            retVal[0, 2] = det3x3(b, c, d, f, g, h, n, o, p);
            retVal[0, 3] = -det3x3(b, c, d, f, g, h, j, k, l);

            retVal[1, 0] = -det3x3(e, g, h, i, k, l, m2, o, p);
            retVal[1, 1] = det3x3(a, c, d, i, k, l, m2, o, p);
            retVal[1, 2] = -det3x3(a, c, d, e, g, h, m2, o, p);
            retVal[1, 3] = det3x3(a, c, d, e, g, h, i, k, l);

            retVal[2, 0] = det3x3(e, f, h, i, j, l, m2, n, p);
            retVal[2, 1] = -det3x3(a, b, d, i, j, l, m2, n, p);
            retVal[2, 2] = det3x3(a, b, d, e, f, h, m2, n, p);
            retVal[2, 3] = -det3x3(a, b, d, e, f, h, i, j, l);

            retVal[3, 0] = -det3x3(e, f, g, i, j, k, m2, n, o);
            retVal[3, 1] = det3x3(a, b, c, i, j, k, m2, n, o);
            retVal[3, 2] = -det3x3(a, b, c, e, f, g, m2, n, o);
            retVal[3, 3] = det3x3(a, b, c, e, f, g, i, j, k);
        }

        /// <summary>
        /// Reads m column by column into a..p, which gives the determinant of the transpose; that
        /// equals det(m). It is expanded along the first row of m through four 3x3 minors.
        /// </summary>
        private static double Determinant(double[,] m)
        {
            double a = m[0, 0];
            double b = m[1, 0];
            double c = m[2, 0];
            double d = m[3, 0];

            double e = m[0, 1];
            double f = m[1, 1];
            double g = m[2, 1];
            double h = m[3, 1];

            double i = m[0, 2];
            double j = m[1, 2];
            double k = m[2, 2];
            double l = m[3, 2];

            double m2 = m[0, 3];
            double n = m[1, 3];
            double o = m[2, 3];
            double p = m[3, 3];

            return a * det3x3(f, g, h, j, k, l, n, o, p) - e * det3x3(b, c, d, j, k, l, n, o, p) + i * det3x3(b, c, d, f, g, h, n, o, p) - m2 * det3x3(b, c, d, f, g, h, j, k, l);
        }
        /// <summary>
        /// Converts degrees to radians, e.g. 180 gives π and 90 gives π/2.
        /// </summary>
        public double Toradians(double a)
        {
            return a / 180.0 * System.Math.PI;
        }
        /// <summary>
        /// Overwrites all 16 entries, so whatever m held before does not matter.
        /// </summary>
        public void matrix4x4SetIdentity(double[,] m)
        {
            for (int i = 0; i < 4; ++i)
                for (int j = 0; j < 4; ++j)
                {
                    if (i == j)
                        m[i, j] = 1.0;
                    else
                        m[i, j] = 0.0;
                }
        }
        /// <summary>
        /// Replaces b with the product a × b. The product goes into mTmp first because every output
        /// entry reads a whole column of b. Writing into b directly would corrupt later entries,
        /// and the copy also keeps the result right when a and b are the same array.
        /// </summary>
        public void matrix4x4PreMultiply(double[,] a, double[,] b) //a:作用矩阵 b:被作用矩阵
        {
            int i, j;
            double[,] mTmp = new double[4, 4];

            for (i = 0; i < 4; ++i)
                for (j = 0; j < 4; ++j)
                    mTmp[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];

            for (i = 0; i < 4; ++i)
                for (j = 0; j < 4; ++j)
                    b[i, j] = mTmp[i, j];
            
        }

        //以下三个函数是是三维变换矩阵函数:平移/比例/旋转, 需要在变换函数前调用
        public void translate3(double tx, double ty, double tz)
        {
            // Identity with (tx, ty, tz) in the last column moves a point by that offset.
            // Pre-multiplying means the move happens after the transforms already in theMatrix.
            double[,] m = new double[4, 4];
            matrix4x4SetIdentity(m);
            m[0, 3] = tx;
            m[1, 3] = ty;
            m[2, 3] = tz;

            matrix4x4PreMultiply(m, theMatrix);

        }
        public void scale3(double sx, double sy, double sz, Point3D center)
        {
            double[,] m = new double[4, 4];
            matrix4x4SetIdentity(m);

            m[0, 0] = sx;
            // Row 0 maps x to sx·x + (1 − sx)·cx = cx + sx·(x − cx), so the center stays fixed.
            // For sx = 2, cx = 1 and x = 3 this gives 6 − 1 = 5.
            m[0, 3] = (1.0 - sx) * center.X; //center为变化中心

            m[1, 1] = sy;
            m[1, 3] = (1.0 - sy) * center.Y;

            m[2, 2] = sz;
            m[2, 3] = (1.0 - sz) * center.Z;
            matrix4x4PreMultiply(m, theMatrix);

        }

        /// <summary>
        /// 绕任一矢量旋转
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="angle"></param>
        public void rotate3(DALSARIO.Geometry.Point3D p1, DALSARIO.Geometry.Point3D p2, double angle)
        {
            double theta = Toradians(angle);
            // distance is the length of p1→p2 and divides the axis components below, so p1 and p2
            // must differ.
            double distance = System.Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X)
                                 + (p2.Y - p1.Y) * (p2.Y - p1.Y)
                                 + (p2.Z - p1.Z) * (p2.Z - p1.Z));
            //矢量单位化
            double cSin = System.Math.Cos(theta / 2);
            // cSin = cos(θ/2) and cCos = −sin(θ/2) are the scalar part and the vector scale of a
            // unit quaternion. The negated sine makes the matrix turn by −angle about p1→p2 under
            // the right-hand rule.
            double cCos = -System.Math.Sin(theta / 2);
            double x = cCos * (p2.X - p1.X) / distance;
            double y = cCos * (p2.Y - p1.Y) / distance;
            double z = cCos * (p2.Z - p1.Z) / distance;

            double[,] m = new double[4, 4];
            // Translating by −p1 first, and back by +p1 after the rotation, makes the axis pass
            // through p1 rather than the origin. Because each step is pre-multiplied, the three
            // steps run in call order.
            translate3(-p1.X, -p1.Y, -p1.Z);
            matrix4x4SetIdentity(m);

            // Rotation matrix of the quaternion (cSin, x, y, z). Example: angle 90 with p1 at the
            // origin and p2 = (0,0,1) gives z = −0.7071, so m[0,1] = 1 and m[1,0] = −1, sending
            // (1,0,0) to (0,−1,0).
            m[0, 0] = 1.0 - 2.0 * y * y - 2.0 * z * z;
            m[0, 1] = 2.0 * x * y - 2.0 * cSin * z;
            m[0, 2] = 2.0 * x * z + 2.0 * cSin * y;

            m[1, 0] = 2.0 * x * y + 2.0 * cSin * z;
            m[1, 1] = 1.0 - 2.0 * x * x - 2.0 * z * z;
            m[1, 2] = 2.0 * y * z - 2.0 * cSin * x;

            m[2, 0] = 2.0 * x * z - 2.0 * cSin * y;
            m[2, 1] = 2.0 * y * z + 2.0 * cSin * x;
            m[2, 2] = 1.0 - 2.0 * x * x - 2.0 * y * y;

            matrix4x4PreMultiply(m, theMatrix);
            translate3(p1.X, p1.Y, p1.Z);

        }
        /// <summary>
        /// Applies rows 0–2 of theMatrix to the point with w = 1. Row 3 is ignored, so there is no
        /// perspective division.
        /// </summary>
        public Point3D TransFormPoints(Point3D pts)
        {
            int i;
            var newPt = new double[3];
            for (i = 0; i < 3; i++)
                newPt[i] = theMatrix[i, 0] * pts.X + theMatrix[i, 1] * pts.Y + theMatrix[i, 2] * pts.Z + theMatrix[i, 3];
            return new Point3D(newPt[0], newPt[1], newPt[2]);
        }
        /// <summary>
        /// Same mapping for each element, replacing list entries in place; length and order are
        /// kept.
        /// </summary>
        public void TransFormPoints(List<Point3D> pts)
        {
            int i, j;
            var newPt = new double[3];
            for (i = 0; i < pts.Count; i++)
            {
                for (j = 0; j < 3; j++)
                    newPt[j] = theMatrix[j, 0] * pts[i].X + theMatrix[j, 1] * pts[i].Y + theMatrix[j, 2] * pts[i].Z + theMatrix[j, 3];
                pts[i] = new Point3D(newPt[0], newPt[1], newPt[2]);
            }
        }
        /// <summary>
        /// Static form that applies the given UCSform instead of theMatrix, replacing entries in
        /// place; row 3 is ignored.
        /// </summary>
        public static void TransFormPoints(List<Point3D> pts, double[,] UCSform)
        {
            int i;
            int total = pts.Count;
            for (i = 0; i < total; i++)
            {
                var a = UCSform[0, 0] * pts[i].X + UCSform[0, 1] * pts[i].Y + UCSform[0, 2] * pts[i].Z + UCSform[0, 3];
                var b = UCSform[1, 0] * pts[i].X + UCSform[1, 1] * pts[i].Y + UCSform[1, 2] * pts[i].Z + UCSform[1, 3];
                var c = UCSform[2, 0] * pts[i].X + UCSform[2, 1] * pts[i].Y + UCSform[2, 2] * pts[i].Z + UCSform[2, 3];
                pts[i] = new Point3D(a, b, c);
            }
        }

        /// <summary>
        /// Returns a new point and leaves pts as it was.
        /// </summary>
        public static Point3D TransFormPoints(Point3D pts, double[,] UCSform)
        {
            var newPt = new double[3];
            for (int i = 0; i < 3; i++)
                newPt[i] = UCSform[i, 0] * pts.X + UCSform[i, 1] * pts.Y + UCSform[i, 2] * pts.Z + UCSform[i, 3];
            return new Point3D(newPt[0], newPt[1], newPt[2]);
        }
        /// <summary>
        /// Writes the result back into pts through its X, Y and Z setters.
        /// </summary>
        public static void TransFormPoints(ref Point3D pts, double[,] UCSform)
        {
            int i;
            var newPt = new double[3];
            for (i = 0; i < 3; i++)
                newPt[i] = UCSform[i, 0] * pts.X + UCSform[i, 1] * pts.Y + UCSform[i, 2] * pts.Z + UCSform[i, 3];

            pts.X = newPt[0];
            pts.Y = newPt[1];
            pts.Z = newPt[2];
        }

        /// <summary>
        /// Flattens row-major: s[r, c] goes to d[4r + c], so d needs at least 16 slots; e.g. s[2,3]
        /// lands in d[11].
        /// </summary>
        public static void Past4x4to16Matrix(double[,] s, double[] d)
        {
            d[0] = s[0, 0];
            d[1] = s[0, 1];
            d[2] = s[0, 2];
            d[3] = s[0, 3];
            d[4] = s[1, 0];
            d[5] = s[1, 1];
            d[6] = s[1, 2];
            d[7] = s[1, 3];
            d[8] = s[2, 0];
            d[9] = s[2, 1];
            d[10] = s[2, 2];
            d[11] = s[2, 3];
            d[12] = s[3, 0];
            d[13] = s[3, 1];
            d[14] = s[3, 2];
            d[15] = s[3, 3];
        }
        /// <summary>
        /// Reverses Past4x4to16Matrix: d[4r + c] goes back to s[r, c].
        /// </summary>
        public static void Past16to4x4Matrix(double[] d, double[,] s)
        {
            s[0, 0] = d[0];
            s[0, 1] = d[1];
            s[0, 2] = d[2];
            s[0, 3] = d[3];
            s[1, 0] = d[4];
            s[1, 1] = d[5];
            s[1, 2] = d[6];
            s[1, 3] = d[7];
            s[2, 0] = d[8];
            s[2, 1] = d[9];
            s[2, 2] = d[10];
            s[2, 3] = d[11];
            s[3, 0] = d[12];
            s[3, 1] = d[13];
            s[3, 2] = d[14];
            s[3, 3] = d[15];
        }

        /// <summary>
        /// Puts Ax, Ay and N into columns 0–2 with zero translation, so a local point (x, y, z)
        /// maps to x·Ax + y·Ay + z·N; e.g. (1,0,0) maps to Ax. Instance state is left untouched.
        /// </summary>
        public void SetMatrix(Point3D Ax, Point3D Ay, Point3D N, double[,] matrixUCS)
        {
            matrix4x4SetIdentity(matrixUCS);
            matrixUCS[0, 0] = Ax.X;
            matrixUCS[0, 1] = Ay.X;
            matrixUCS[0, 2] = N.X;

            matrixUCS[1, 0] = Ax.Y;
            matrixUCS[1, 1] = Ay.Y;
            matrixUCS[1, 2] = N.Y;

            matrixUCS[2, 0] = Ax.Z;
            matrixUCS[2, 1] = Ay.Z;
            matrixUCS[2, 2] = N.Z;
        }
    }

}
