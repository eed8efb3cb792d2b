using System;

namespace DALSARIO.Geometry.LinearAlgebra
{
    /// <summary>
    /// Solves A X = B for an m by n matrix A with m &gt;= n using a thin QR. X is set only when the
    /// solution fits B within the tolerance.
    /// </summary>
    public class LinearDegenerateEquation
    {
        /// <summary>
        /// Matrix of A. For A X=B
        /// </summary>
        public double[,] A { get; private set; }

        /// <summary>
        /// Matrix of B. For A X=B
        /// </summary>
        public double[] B { get; private set; }

        /// <summary>
        /// Solution to A X=B.
        /// </summary>
        public double[] X { get; private set; }

        public LinearEquationSolverStatus Status { get; private set; }

        public LinearDegenerateEquation(double[,] aMatrix, double[] bMatrix)
        {
            A = aMatrix;
            B = bMatrix;
        }

        /// <summary>
        /// To solve A X=B 
        /// </summary>
        public void Solve(double tol)
        {
            // q is m by n and r is n by n.
            QRDecomposition(this.A, out double[,] q, out double[,] r);//A = qr

            int m = q.GetLength(0);
            int n = q.GetLength(1);

            //Calculate QT b
            double[] qTb = new double[n];
            // With opa = 1 this computes transpose(q)·B, reducing m entries to n. A 5 by 3 system
            // gives 3 entries.
            alglib.rmatrixmv(n, m, q, 0, 0, 1, this.B, 0, ref qTb, 0);
            // Solve the R Matrix A x=b
            alglib.rmatrixsolve(r, n, qTb, out int info, out alglib.densesolverreport rep, out double[] x);
            // ALGLIB reports -3 when r is singular, meaning A's columns are dependent. X is not
            // set in that case.
            if (info == -3)
            {
                this.Status = LinearEquationSolverStatus.ManySolutions;
                return;
            }
            else
            {
                //Compare Ax-b < tol
                double[] residue = new double[m];
                // With opa = 0 this computes A·x, which is compared with B row by row.
                alglib.rmatrixmv(m, n, A, 0, 0, 0, x, 0, ref residue, 0);

                for (int i = 0; i < m; i++)
                {
                    // tol is an absolute limit on each row. An inconsistent overdetermined system
                    // fails here.
                    if (Math.Abs(residue[i] - this.B[i]) > tol)
                    {
                        this.Status = LinearEquationSolverStatus.NoUniqueSolution;
                        return;
                    }
                }
                this.Status = LinearEquationSolverStatus.HasUniqueSolution;
                //Reset x as solution
                this.X = x;
                return;
            }


        }

        /// <summary>
        /// QR decomposition
        /// </summary>
        /// <param name="aMatrix"></param>
        /// <param name="q"></param>
        /// <param name="r"></param>
        public static void QRDecomposition(double[,] aMatrix, out double[,] q, out double[,] r)
        {
            // rmatrixqr overwrites its input, so the clone keeps the caller's matrix unchanged.
            double[,] A = (double[,])aMatrix.Clone();

            int m = aMatrix.GetLength(0);
            int n = aMatrix.GetLength(1);

            double[] tau;

            alglib.rmatrixqr(ref A, m, n, out tau);

            //Unpack the q and r
            double[,] qU;
            // Only n columns of Q are unpacked, giving the thin Q. This requires n <= m.
            alglib.rmatrixqrunpackq(A, m, n, tau, n, out qU);

            double[,] rU;
            alglib.rmatrixqrunpackr(A, m, n, out rU);

            // Only the top n by n block of the m by n R is nonzero, and it is the only part kept.
            r = new double[n, n];
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    r[i, j] = rU[i, j];
                }
            }

            q = qU;
        }
    }
}
