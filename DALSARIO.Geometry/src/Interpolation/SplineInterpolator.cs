using System.Collections.Generic;

namespace DALSARIO.Geometry.Interpolation
{
  public class SplineInterpolator : NewtonInterpolator
  {
    /// <summary>
    /// NaN at either end means a natural spline there, with zero second derivative.
    /// </summary>
    private double _startPointDerivative = double.NaN;
    private double _endPointDerivative = double.NaN;

    public SplineInterpolator(List<PointD> pts): base(pts)
    {
    }
    
    // side effect : set coefficient to the 2nd devivative
    private void ComputeSecondDerivatives()
    {
      // Tridiagonal solve: the forward sweep keeps factors in coefficients and u, and back
      // substitution leaves the second derivatives in coefficients. Fewer than two points
      // leave them all zero.
      int n = points.Count;
      if (n < 2)
      {
        coefficients = new double[n];
        return;
      }
      
      double p, qn, un;
      double[] u = new double[n-1];
      coefficients = new double[n];
      if (double.IsNaN(_startPointDerivative))
        coefficients[0] = u[0] =0.0; 	// set to natural spline at start boundary
      else 
      {
        // With u[0], this sets a clamped start matching the given slope.
        coefficients[0] = -0.5;	
        u[0] = (3.0 / (points[1].X-points[0].X))	// set to estimated bounadary
          *((points[1].Y-points[0].Y)/(points[1].X-points[0].X)-_startPointDerivative);
      }

      for (int i=1; i<n-1; i++) 
      {
        double dxDiffSum;
        p = 1.0 / ((dxDiffSum = points[i+1].X - points[i-1].X));
        qn = (points[i].X-points[(i - 1)].X) * p;
        un = 1.0 / (qn * coefficients[i - 1] + 2.0);
        coefficients[i] = (qn-1.0)*un;
        u[i]=( 6.0 * p * ( (points[(i+1)].Y-points[i].Y)/ (points[(i+1)].X-points[i].X)
          - (points[i].Y-points[(i-1)].Y)/(points[i].X-points[(i-1)].X) ) -qn*u[(i-1)]) * un;
      }

      // set the upper bound at the end
      if (double.IsNaN(_endPointDerivative))
        un=qn=0.0;//Set to natural spline at end boundary
      else 
      {
        un = -0.5;
        qn = (3.0/(points[n-1].X-points[n-2].X))
          * (_endPointDerivative - (points[(n-1)].Y-points[(n-2)].Y)/ (points[(n-1)].X-points[(n-2)].X));
      }
      coefficients[n-1] = (qn - un * u[n-2])/((un * coefficients[n-2]) + 1.0);

      //Back substitution loop
      for (int k=n-2; k>=0; k--)
        coefficients[k]=coefficients[k]*coefficients[k+1]+u[k];
    }

    public override double Value(double x)
    {
      IsWithinRange(x);

      if (coefficients == null)
        ComputeSecondDerivatives();

      // Bisection for points[i].X <= x < points[j].X, which needs X in ascending order.
      int i = 0;
      int j = points.Count - 1;
      while (j - i > 1)
      {
        int k = (i + j) / 2;
        if (points[k].X > x) j = k; else i = k;
      }
      if (i == j)
        return points[i].Y;
      double numerator=points[j].X-points[i].X;
      double a = (points[j].X-x)/numerator;
      double b = (x-points[i].X)/numerator;

      // Here a + b = 1. At the midpoint a = b = 0.5, this gives the average of the Y values plus a
      // curvature term.
      return a*points[i].Y + b*points[j].Y +
        ((a*(a*a-1.0)*coefficients[i] + b*(b*b-1.0)*coefficients[j]) *numerator*numerator)/6.0;
    }
  }
}
