namespace DALSARIO.RenviTra.Engine
{
  /// <summary>
  /// Defines type of area in road spec
  /// </summary>
  public enum TypeoOfArea
  {
    /// <summary>
    /// Area classification.
    /// </summary>
    Type1,
    Type2,
    Type3
  }
}
