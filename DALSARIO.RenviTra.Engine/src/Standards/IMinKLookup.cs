namespace DALSARIO.RenviTra.Engine.Standards
{
  /// <summary>
  /// Defines a method to lookup value of minimum length of curve
  /// </summary>
  public interface IMinKLookup
  {
    /// <summary>
    /// Minimum K value for a given design, speed and curve type.
    /// </summary>
    int LookupValue(DesignType design, int designSpeed, RoadVertCurveType type);
  }
}
