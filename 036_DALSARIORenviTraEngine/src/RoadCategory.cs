namespace DALSARIO.RenviTra.Engine
{
  /// <summary>
  /// Contains list of road categories
  /// </summary>
  public enum RoadCategory
  {
    //Arterials
    Expressway,
    /// <summary>
    /// Named road categories.
    /// </summary>
    Highway,
    PrimaryRoad,
    SecondaryRoad,
    MinorRoad,
    Arterials,
    Collector,

    //Local street
    LocalStreet
  }
}
