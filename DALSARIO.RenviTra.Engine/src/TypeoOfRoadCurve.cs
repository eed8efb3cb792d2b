namespace DALSARIO.RenviTra.Engine
{
  /// <summary>
  /// Define type of curve
  /// </summary>
  public enum TypeoOfRoadCurve
  {
    /// <summary>
    /// Whether an element is a straight line or a curve.
    /// </summary>
    Line,
    Curve
  }

}
