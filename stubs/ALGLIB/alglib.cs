// Stand-in for the ALGLIB numerical library (class alglib): matrix-vector product, QR decomposition
// and dense solve, as the callers use them. The solve is handed on to Math.NET Numerics.
using System;
using MathNet.Numerics.LinearAlgebra;

public static class alglib
{
    /// <summary>
    /// Report of a dense solve; the callers read nothing from it.
    /// </summary>
    public class densesolverreport
    {
    }

    /// <summary>
    /// y[iy..iy+m-1] = op(A) x[ix..ix+n-1], where op(A) is the m by n block of a at (ia, ja) when
    /// opa is 0, or the transpose of the n by m block there when opa is 1.
    /// </summary>
    public static void rmatrixmv(int m, int n, double[,] a, int ia, int ja, int opa, double[] x, int ix, ref double[] y, int iy)
    {
        for (int i = 0; i < m; i++)
        {
            double sum = 0;
            for (int j = 0; j < n; j++)
            {
                double aij = opa == 0 ? a[ia + i, ja + j] : a[ia + j, ja + i];
                sum += aij * x[ix + j];
            }
            y[iy + i] = sum;
        }
    }

    /// <summary>
    /// Solves the n by n system A x = b. info is 1 on success, or -3 when A is singular or so
    /// close to it that its reciprocal condition number is under 1000 machine epsilons; x is then
    /// all zeros.
    /// </summary>
    public static void rmatrixsolve(double[,] a, int n, double[] b, out int info, out densesolverreport rep, out double[] x)
    {
        rep = new densesolverreport();
        var matrix = Matrix<double>.Build.Dense(n, n, (i, j) => a[i, j]);
        var vector = Vector<double>.Build.Dense(n, i => b[i]);
        double condition = matrix.ConditionNumber();
        if (double.IsNaN(condition) || 1 / condition < 1000 * 2.220446049250313E-16)
        {
            info = -3;
            x = new double[n];
            return;
        }
        info = 1;
        x = matrix.LU().Solve(vector).ToArray();
    }

    /// <summary>
    /// QR decomposition of the m by n matrix a by Householder reflections, in place: R is left on
    /// and above the diagonal, and reflection k below the diagonal of column k (its leading 1 not
    /// stored) with its factor in tau[k].
    /// </summary>
    public static void rmatrixqr(ref double[,] a, int m, int n, out double[] tau)
    {
        int k = Math.Min(m, n);
        tau = new double[k];
        for (int j = 0; j < k; j++)
        {
            double norm = 0;
            for (int i = j; i < m; i++)
                norm += a[i, j] * a[i, j];
            norm = Math.Sqrt(norm);
            if (norm == 0)
                continue;
            double alpha = a[j, j] > 0 ? -norm : norm;
            double v0 = a[j, j] - alpha;
            for (int i = j + 1; i < m; i++)
                a[i, j] /= v0;
            tau[j] = -v0 / alpha;
            a[j, j] = alpha;
            for (int c = j + 1; c < n; c++)
                ApplyReflection(a, m, j, tau[j], a, c);
        }
    }

    /// <summary>
    /// The first qcolumns columns of Q (m by qcolumns) from the output of rmatrixqr.
    /// </summary>
    public static void rmatrixqrunpackq(double[,] a, int m, int n, double[] tau, int qcolumns, out double[,] q)
    {
        q = new double[m, qcolumns];
        for (int i = 0; i < Math.Min(m, qcolumns); i++)
            q[i, i] = 1;
        for (int j = Math.Min(m, n) - 1; j >= 0; j--)
        {
            for (int c = 0; c < qcolumns; c++)
                ApplyReflection(a, m, j, tau[j], q, c);
        }
    }

    /// <summary>
    /// R (m by n) from the output of rmatrixqr: its upper triangle, zeros below.
    /// </summary>
    public static void rmatrixqrunpackr(double[,] a, int m, int n, out double[,] r)
    {
        r = new double[m, n];
        for (int i = 0; i < m; i++)
        {
            for (int j = i; j < n; j++)
                r[i, j] = a[i, j];
        }
    }

    /// <summary>
    /// Applies reflection j (I - tau v v^T, v stored below the diagonal of column j of h) to
    /// column c of target, rows j to m - 1.
    /// </summary>
    private static void ApplyReflection(double[,] h, int m, int j, double tau, double[,] target, int c)
    {
        if (tau == 0)
            return;
        double dot = target[j, c];
        for (int i = j + 1; i < m; i++)
            dot += h[i, j] * target[i, c];
        dot *= tau;
        target[j, c] -= dot;
        for (int i = j + 1; i < m; i++)
            target[i, c] -= dot * h[i, j];
    }
}
