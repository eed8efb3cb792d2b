/*
 * Rational-function interpolation in the Bulirsch–Stoer form, reusing the Neville tableau of the
 * base class and replacing only the step that updates its two difference arrays at column m, row
 * n, for the target x.
 */
using System.Collections.Generic;

namespace DALSARIO.Geometry.Interpolation
{
    public class BulirschStoerInterpolator : NevilleInterpolator
    {
        /// <summary>
        /// Construct a Bulirsch-Stoer interpolator with given point list.
        /// </summary>
        /// <param name="pts"></param>
        public BulirschStoerInterpolator(List<PointD> pts) : base(pts)
        {
        }

        protected override void ComputeNextDifference(int m, int n, double x)
        {
            double t = (points[n].X - x) * rightErrors[n] / (points[n + m + 1].X - x);
            double q = (leftErrors[n + 1] - rightErrors[n]) / (t - leftErrors[n + 1]);
            // A 0/0 here sets both updated differences to zero instead of NaN.
            if (double.IsNaN(q))
            {
                q = 0;
            }
            rightErrors[n] = leftErrors[n + 1] * q;
            leftErrors[n] = t * q;
        }
    }
}
