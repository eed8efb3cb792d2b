/*
 * Evaluates the polynomial through the given points in Newton form, computing divided-difference
 * coefficients lazily on the first Value call and evaluating them by nested multiplication.
 */
using System.Collections.Generic;

namespace DALSARIO.Geometry.Interpolation
{
  public class NewtonInterpolator : LagrangeInterpolator
  {
    protected double[] coefficients;

    public NewtonInterpolator(List<PointD> pts)
      : base(pts)
    {
      ResetCoefficients();
    }

    private void ComputeCoefficients()
    {
      int n = points.Count;
      coefficients = new double[n];
      int index = 0;
      for (; index < n; index++)
        coefficients[index] = points[index].Y;

      n--;

      index = 0;
      // Each pass raises the difference order by one and runs downward, so lower entries still
      // hold the previous order; (0,1),(1,3),(2,7) yields 1, 2, 1.
      for (; index < n; index++)
      {
        for (int i = n; i > index; i--)
        {
          int top = i - 1;
          int bottom = i - (index + 1);
          coefficients[i] = (coefficients[i] - coefficients[top]) / (points[i].X - points[bottom].X);
        }
      }

    }

    private void ResetCoefficients()
    {
      coefficients = null;
    }

    public override double Value(double aNumber)
    {
      IsWithinRange(aNumber);

      if (coefficients == null)
        ComputeCoefficients();

      int i = coefficients.Length;
      double t = coefficients[--i];

      for (;;)
      {
        if (--i < 0)
          break;
        // Continuing that example at 3: t = 1*(3-1)+2 = 4, then 4*(3-0)+1 = 13.
        t = t * (aNumber - points[i].X) + coefficients[i];
      }

      return t;
    }
  }
}
