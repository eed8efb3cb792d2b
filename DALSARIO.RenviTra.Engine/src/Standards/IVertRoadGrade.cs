namespace DALSARIO.RenviTra.Engine.Standards
{
  /// <summary>
  /// Maximum grade lookup from the design standard.
  /// </summary>
  public interface IVertRoadGrade
  {
    /// <summary>
    /// Get Maximum Allowable Grade in [%]
    /// </summary>
    /// <param name="design"></param>
    /// <param name="designSpeed"></param>
    /// <returns></returns>
    int GetMaxGrade(DesignType design, int designSpeed);
  }
}
