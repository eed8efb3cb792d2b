// Stand-in for VectorDraw's transformation matrix (VectorDraw.Geometry.Matrix): a 4x4 affine matrix
// that computes. Points are column vectors (p' = M p); each Translate/Rotate/Scale/Shear call
// applies its step after the ones already in the matrix. Own code written from the callers.
using System;
using System.Drawing;

namespace VectorDraw.Geometry
{
    /// <summary>What a matrix does, as worked out from its values.</summary>
    public class MatrixProperties
    {
        internal MatrixProperties(Matrix m) { Scales = new Vector(m.Xdir.Length, m.Ydir.Length, m.Zdir.Length); }

        /// <summary>How much the matrix stretches along x, y and z.</summary>
        public Vector Scales { get; }
    }

    /// <summary>A point in device pixels.</summary>
    public struct POINT
    {
        public int x;
        public int y;
        public POINT(int x, int y) { this.x = x; this.y = y; }
    }

    public partial class Matrix : ICloneable
    {
        private double[,] a = new double[4, 4];

        public Matrix() { IdentityMatrix(); }
        public Matrix(Matrix other) { Array.Copy(other.a, a, 16); }

        /// <summary>A new identity matrix on each call.</summary>
        public static Matrix Identity => new Matrix();

        public double A00 { get => a[0, 0]; set => a[0, 0] = value; }
        public double A01 { get => a[0, 1]; set => a[0, 1] = value; }
        public double A02 { get => a[0, 2]; set => a[0, 2] = value; }
        public double A03 { get => a[0, 3]; set => a[0, 3] = value; }
        public double A10 { get => a[1, 0]; set => a[1, 0] = value; }
        public double A11 { get => a[1, 1]; set => a[1, 1] = value; }
        public double A12 { get => a[1, 2]; set => a[1, 2] = value; }
        public double A13 { get => a[1, 3]; set => a[1, 3] = value; }
        public double A20 { get => a[2, 0]; set => a[2, 0] = value; }
        public double A21 { get => a[2, 1]; set => a[2, 1] = value; }
        public double A22 { get => a[2, 2]; set => a[2, 2] = value; }
        public double A23 { get => a[2, 3]; set => a[2, 3] = value; }
        public double A30 { get => a[3, 0]; set => a[3, 0] = value; }
        public double A31 { get => a[3, 1]; set => a[3, 1] = value; }
        public double A32 { get => a[3, 2]; set => a[3, 2] = value; }
        public double A33 { get => a[3, 3]; set => a[3, 3] = value; }

        /// <summary>The translation part.</summary>
        public gPoint Offset
        {
            get => new gPoint(a[0, 3], a[1, 3], a[2, 3]);
            set { a[0, 3] = value.x; a[1, 3] = value.y; a[2, 3] = value.z; }
        }
        public Vector Xdir { get => Column(0); set => SetColumn(0, value); }
        public Vector Ydir { get => Column(1); set => SetColumn(1, value); }
        public Vector Zdir { get => Column(2); set => SetColumn(2, value); }
        /// <summary>The length of the Z axis: how much the matrix stretches along Z.</summary>
        public double ZExtrusion => Zdir.Length;

        public MatrixProperties Properties => new MatrixProperties(this);

        private Vector Column(int c) => new Vector(a[0, c], a[1, c], a[2, c]);
        private void SetColumn(int c, gPoint v) { a[0, c] = v.x; a[1, c] = v.y; a[2, c] = v.z; }

        public object Clone() => new Matrix(this);

        public void IdentityMatrix()
        {
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    a[r, c] = r == c ? 1.0 : 0.0;
        }

        public bool IsUnitMatrix() => IsEqualMatrix(Identity, Globals.DefaultPointEquality);

        public bool IsEqualMatrix(Matrix m, double equality)
        {
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    if (Math.Abs(a[r, c] - m.a[r, c]) > equality) return false;
            return true;
        }

        /// <summary>This matrix becomes <paramref name="m"/> applied after it.</summary>
        public void Multiply(Matrix m) => a = Product(m.a, a);

        /// <summary>A matrix that applies <paramref name="first"/> and then <paramref name="second"/>.</summary>
        public static Matrix operator *(Matrix first, Matrix second) => new Matrix { a = Product(second.a, first.a) };

        private static double[,] Product(double[,] left, double[,] right)
        {
            var res = new double[4, 4];
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                {
                    double s = 0;
                    for (int k = 0; k < 4; k++) s += left[r, k] * right[k, c];
                    res[r, c] = s;
                }
            return res;
        }

        private void Apply(double[,] step) => a = Product(step, a);

        private static double[,] Unit()
        {
            var m = new double[4, 4];
            for (int i = 0; i < 4; i++) m[i, i] = 1.0;
            return m;
        }

        public void TranslateMatrix(double x, double y, double z)
        {
            var t = Unit();
            t[0, 3] = x; t[1, 3] = y; t[2, 3] = z;
            Apply(t);
        }
        public void TranslateMatrix(gPoint offset) => TranslateMatrix(offset.x, offset.y, offset.z);

        public void ScaleMatrix(double sx, double sy, double sz)
        {
            var s = Unit();
            s[0, 0] = sx; s[1, 1] = sy; s[2, 2] = sz;
            Apply(s);
        }

        public void RotateXMatrix(double rads) => Rotate(1, 2, rads);
        public void RotateYMatrix(double rads) => Rotate(2, 0, rads);
        public void RotateZMatrix(double rads) => Rotate(0, 1, rads);

        private void Rotate(int i, int j, double rads)
        {
            var r = Unit();
            double cos = Math.Cos(rads), sin = Math.Sin(rads);
            r[i, i] = cos; r[i, j] = -sin;
            r[j, i] = sin; r[j, j] = cos;
            Apply(r);
        }

        /// <summary>Shears x by tan(sx) of y and y by tan(sy) of x.</summary>
        public void Shear(double sx, double sy)
        {
            var s = Unit();
            s[0, 1] = Math.Tan(sx);
            s[1, 0] = Math.Tan(sy);
            Apply(s);
        }

        /// <summary>Sets the matrix that maps the world axes onto (xdir, ydir, xdir x ydir) at origin.</summary>
        public void SetFrom(gPoint origin, Vector xdir, Vector ydir)
        {
            IdentityMatrix();
            Xdir = xdir;
            Ydir = ydir;
            Zdir = xdir.Cross(ydir);
            Offset = origin;
        }

        /// <summary>The X and Y axes of an entity plane whose normal is zAxis (the arbitrary axis rule).</summary>
        private static void ArbitraryAxes(Vector zAxis, out Vector ax, out Vector ay, out Vector az)
        {
            az = Normalized(zAxis);
            const double limit = 1.0 / 64.0;
            ax = Math.Abs(az.x) < limit && Math.Abs(az.y) < limit ? new Vector(0, 1, 0).Cross(az) : new Vector(0, 0, 1).Cross(az);
            ax = Normalized(ax);
            ay = Normalized(az.Cross(ax));
        }

        private static Vector Normalized(Vector v)
        {
            double len = v.Length;
            return len == 0 ? new Vector(v.x, v.y, v.z) : new Vector(v.x / len, v.y / len, v.z / len);
        }

        private static double[,] Axes(Vector ax, Vector ay, Vector az, bool transpose)
        {
            var m = Unit();
            var cols = new[] { ax, ay, az };
            for (int c = 0; c < 3; c++)
            {
                double[] v = { cols[c].x, cols[c].y, cols[c].z };
                for (int r = 0; r < 3; r++)
                    if (transpose) m[c, r] = v[r]; else m[r, c] = v[r];
            }
            return m;
        }

        /// <summary>Appends the step from the entity plane with normal zAxis to world coordinates.</summary>
        public void ApplyECS2WCS(Vector zAxis)
        {
            ArbitraryAxes(zAxis, out var ax, out var ay, out var az);
            Apply(Axes(ax, ay, az, false));
        }

        /// <summary>As above, with the X axis given.</summary>
        public void ApplyECS2WCS(Vector zAxis, Vector xAxis)
        {
            var az = Normalized(zAxis);
            var ax = Normalized(xAxis);
            Apply(Axes(ax, Normalized(az.Cross(ax)), az, false));
        }

        /// <summary>Appends the step from world coordinates to the entity plane with normal zAxis.</summary>
        public void ApplyWCS2ECS(Vector zAxis)
        {
            ArbitraryAxes(zAxis, out var ax, out var ay, out var az);
            Apply(Axes(ax, ay, az, true));
        }

        public double Determinant()
        {
            var m = (double[,])a.Clone();
            double det = 1;
            for (int c = 0; c < 4; c++)
            {
                int pivot = c;
                for (int r = c + 1; r < 4; r++) if (Math.Abs(m[r, c]) > Math.Abs(m[pivot, c])) pivot = r;
                if (m[pivot, c] == 0) return 0;
                if (pivot != c) { SwapRows(m, pivot, c); det = -det; }
                det *= m[c, c];
                for (int r = c + 1; r < 4; r++)
                {
                    double f = m[r, c] / m[c, c];
                    for (int k = c; k < 4; k++) m[r, k] -= f * m[c, k];
                }
            }
            return det;
        }

        private static void SwapRows(double[,] m, int r1, int r2)
        {
            for (int k = 0; k < m.GetLength(1); k++) { var t = m[r1, k]; m[r1, k] = m[r2, k]; m[r2, k] = t; }
        }

        /// <summary>Inverts in place; a singular matrix is left as it is.</summary>
        public void Invert()
        {
            var m = (double[,])a.Clone();
            var inv = Unit();
            for (int c = 0; c < 4; c++)
            {
                int pivot = c;
                for (int r = c + 1; r < 4; r++) if (Math.Abs(m[r, c]) > Math.Abs(m[pivot, c])) pivot = r;
                if (Math.Abs(m[pivot, c]) < 1e-300) return;
                SwapRows(m, pivot, c);
                SwapRows(inv, pivot, c);
                double p = m[c, c];
                for (int k = 0; k < 4; k++) { m[c, k] /= p; inv[c, k] /= p; }
                for (int r = 0; r < 4; r++)
                {
                    if (r == c) continue;
                    double f = m[r, c];
                    for (int k = 0; k < 4; k++) { m[r, k] -= f * m[c, k]; inv[r, k] -= f * inv[c, k]; }
                }
            }
            a = inv;
        }

        public Matrix GetInvertion()
        {
            var m = new Matrix(this);
            m.Invert();
            return m;
        }

        /// <summary>The transformed copy of a point.</summary>
        public gPoint Transform(gPoint pt)
        {
            var res = (gPoint)pt.Clone();
            TransformPt(pt, res);
            return res;
        }

        /// <summary>Transforms every point of the list in place.</summary>
        public void Transform(gPoints pts)
        {
            foreach (var p in pts) TransformPt(p, p);
        }

        /// <summary>Writes the transformed pt into v.</summary>
        public void TransformPt(gPoint pt, gPoint v)
        {
            double x = pt.x, y = pt.y, z = pt.z;
            v.x = a[0, 0] * x + a[0, 1] * y + a[0, 2] * z + a[0, 3];
            v.y = a[1, 0] * x + a[1, 1] * y + a[1, 2] * z + a[1, 3];
            v.z = a[2, 0] * x + a[2, 1] * y + a[2, 2] * z + a[2, 3];
        }

        /// <summary>Writes the transformed pt, lifted by thickness along Z, into v.</summary>
        public void TransformPt(gPoint pt, double thickness, gPoint v) => TransformPt(new gPoint(pt.x, pt.y, pt.z + thickness), v);

        /// <summary>Writes the transformed x and y of pt (z taken as 0) into v.</summary>
        public void TransformPt2d(gPoint pt, gPoint v)
        {
            TransformPt(new gPoint(pt.x, pt.y, 0), v);
            v.z = 0;
        }

        /// <summary>Rotates and scales v in place, without the translation.</summary>
        public void TransformVector(Vector v)
        {
            double x = v.x, y = v.y, z = v.z;
            v.x = a[0, 0] * x + a[0, 1] * y + a[0, 2] * z;
            v.y = a[1, 0] * x + a[1, 1] * y + a[1, 2] * z;
            v.z = a[2, 0] * x + a[2, 1] * y + a[2, 2] * z;
        }

        /// <summary>The 2D part as { m11, m12, m21, m22, dx, dy }.</summary>
        public double[] As2dMatrix() => new[] { a[0, 0], a[1, 0], a[0, 1], a[1, 1], a[0, 3], a[1, 3] };

        public System.Drawing.Drawing2D.Matrix GetSystemMatrix()
        {
            var m = As2dMatrix();
            return new System.Drawing.Drawing2D.Matrix((float)m[0], (float)m[1], (float)m[2], (float)m[3], (float)m[4], (float)m[5]);
        }

        /// <summary>The length in y that one unit of y becomes.</summary>
        public double OneUnitDY() => Math.Sqrt(a[0, 1] * a[0, 1] + a[1, 1] * a[1, 1] + a[2, 1] * a[2, 1]);

        public POINT[] gPoints2GDIPOINTArray(gPoints pts) => Map(pts, p => new POINT((int)Math.Round(p.x), (int)Math.Round(p.y)));
        /// <summary>As gPoints2GDIPOINTArray, truncating instead of rounding.</summary>
        public POINT[] gPoints2GDIPOINTArrayTrig(gPoints pts) => Map(pts, p => new POINT((int)p.x, (int)p.y));
        public Point[] gPoints2POINTArray(gPoints pts) => Map(pts, p => new Point((int)Math.Round(p.x), (int)Math.Round(p.y)));
        public Point[] gPoints2POINTArrayTrig(gPoints pts) => Map(pts, p => new Point((int)p.x, (int)p.y));

        private T[] Map<T>(gPoints pts, Func<gPoint, T> toPixel)
        {
            var res = new T[pts.Count];
            for (int i = 0; i < res.Length; i++) res[i] = toPixel(Transform(pts[i]));
            return res;
        }

        public override string ToString()
        {
            var rows = new string[4];
            for (int r = 0; r < 4; r++) rows[r] = FormattableString.Invariant($"{a[r, 0]},{a[r, 1]},{a[r, 2]},{a[r, 3]}");
            return string.Join(";", rows);
        }
    }
}
