/*
 * Interpolates along a power law: keys and values become base-10 logarithms, are interpolated
 * linearly, then raised back, so x 1,100 with y 1,10000 gives 100 at 10.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Geometry.Interpolation
{
  public class LogarithmicInterpolation
  {
    public static double Interpolate(double zz, List<double> xx, List<double> yy)
    {
      double lnZ = Math.Log10(zz);
      var xs = xx.Select(Math.Log10).ToArray();
      var ys = yy.Select(Math.Log10).ToArray();
      var logXY = xs.Zip(ys, (d, y) => Tuple.Create(d, y)).ToList();
      var lineartable = new LinearInterpolation(logXY, LinearInterpolation.InterpolationScheme.Interpolate);
      var lny = lineartable.GetValue(lnZ);
      return Math.Pow(10, lny);
    }
  }
}
