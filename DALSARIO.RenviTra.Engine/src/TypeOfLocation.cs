namespace DALSARIO.RenviTra.Engine
{
  /// <summary>
  /// Defines type of location in road spec
  /// </summary>
  public enum TypeOfLocation
  {
    /// <summary>
    /// Kind of location the road is designed for.
    /// </summary>
    Urban,
    Rural
  }
}
