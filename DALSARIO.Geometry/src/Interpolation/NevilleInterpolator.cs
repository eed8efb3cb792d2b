using System;
using System.Collections.Generic;

namespace DALSARIO.Geometry.Interpolation
{

  /// <summary>
  /// Polynomial interpolation using a scheme similar to that outlined by Neville in 1933.
  /// </summary>
  public class NevilleInterpolator : LagrangeInterpolator
  {
    /// <summary>
    /// Neville's two difference columns, reused between calls while the point count stays the same.
    /// </summary>
    protected double[] leftErrors = null;
    protected double[] rightErrors = null;

    public NevilleInterpolator(List<PointD> pts)
      : base(pts)
    {
    }

    protected virtual void ComputeNextDifference(int m, int n, double x)
    {
      double xN = points[n].X - x;
      double xNpm = points[(n + m + 1)].X - x;
      // Two points with equal X make this divide by zero.
      double slope = (leftErrors[(n + 1)] - rightErrors[n]) / (xN - xNpm);
      leftErrors[n] = slope * xN;
      rightErrors[n] = slope * xNpm;
    }

    /// <summary>
    /// Initializes the left and right error arrays to their zeroth-order differences.
    /// </summary>
    private int InitializeDifferences(double x)
    {
      int i;
      int n = points.Count;
      if (leftErrors == null || leftErrors.Length != n)
      {
        leftErrors = new double[n];
        rightErrors = new double[n];
      }

      double min;
      // An exact hit on a node returns -1 - index, so the caller can recover the node without
      // dividing.
      if ((min = Math.Abs(x - points[0].X)) == 0.0)
        return -1;

      int minIndex = 0;

      leftErrors[0] = points[0].Y;
      rightErrors[0] = leftErrors[0];

      for (i = 1; i < n; i++)
      {
        double dist;
        if ((dist = Math.Abs(x - points[i].X)) < min)
        {
          if (dist == 0.0)
            return -1 - i;
          min = dist;
          minIndex = i;
        }
        leftErrors[i] = points[i].Y;
        rightErrors[i] = leftErrors[i];
      }

      return minIndex;
    }

    public override double Value(double aNumber)
    {
      // Only Value checks the range; ValueAndError extrapolates.
      IsWithinRange(aNumber);

      double[] ret = ValueAndError(aNumber);

      return ret[0];
    }

    /// <summary>
    /// Compute the value and estimated error for this Interpolator at <c>x</c>.
    /// </summary>
    /// <param name="x">The value to compute at</param>
    /// <returns>1D array whose elements are
    /// [0] estimated value
    /// [1] estimated absolute error </returns>
    public double[] ValueAndError(double x)
    {
      int nearestIndex = InitializeDifferences(x);
      if (nearestIndex < 0)
        return new double[] { points[-1 - nearestIndex].Y, 0.0 };

      int n = points.Count;
      double[] ret = new double[2];
      // The estimate starts from the nearest node's Y, and the index then steps down to track the
      // path through the tableau.
      int c = nearestIndex--;
      ret[0] = leftErrors[c];
      for (int m = 0; m < n - 1; m++)
      {
        for (int i = 0; i < (n - 1) - m; i++)
        {
          ComputeNextDifference(m, i, x);
        }
        // Takes the upper or lower difference so the path stays centred on the nearest node; the
        // last correction added is the error estimate.
        if ((n - m) > 2 * (nearestIndex + 1))
        {
          ret[1] = leftErrors[(nearestIndex + 1)];
        }
        else
        {
          ret[1] = rightErrors[nearestIndex--];
        }
        ret[0] = ret[0] + ret[1];
      }

      return ret;
    }
  }
}
