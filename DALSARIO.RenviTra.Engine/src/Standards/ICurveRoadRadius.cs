namespace DALSARIO.RenviTra.Engine.Standards
{
  /// <summary>
  /// Provides a method to compute the minimum radius given the speed 
  /// </summary>
  public interface ICurveRoadRadius
  {
    /// <summary>
    /// Minimum radius for a given speed and location type.
    /// </summary>
    int GetMinRadius(int speed, TypeOfLocation locationType);
  }
}
