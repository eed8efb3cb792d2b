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
    LocalStreet,

    // Categories of the V2 design-standard dialog. The V2 standards match on the design standard
    // alone, so these only label the choice.
    LocalRoad,
    MinArterial,
    PrimArterial,
    RadialRoad,
    ServiceRoad,
    CollectorStreet,
    ArterialStreet
  }
}
