namespace DALSARIO.RenviTra.Engine
{
  /// <summary>
  /// Defiens type of terrain in road spec
  /// </summary>
  public enum TypeOfTerrain
  {
    /// <summary>
    /// Kind of terrain the road crosses.
    /// </summary>
    Flat,
    Rolling,
    Mountainous
  }
}
