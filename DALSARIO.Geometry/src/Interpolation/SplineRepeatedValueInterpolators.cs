using System.Collections.Generic;

namespace DALSARIO.Geometry.Interpolation
{
  /// <summary>
  /// A convenience class whose type parameter is <c>SplineInterpolator</c>
  /// </summary>
  public class SplineRepeatedValueInterpolators : RepeatedValueInterpolators<SplineInterpolator>
  {
    /// <summary>
    /// Splits the points at repeated X values and fits a cubic spline to each run.
    /// </summary>
    public SplineRepeatedValueInterpolators(List<PointD> ptList) : base(ptList)
    {
    }
  }
}
