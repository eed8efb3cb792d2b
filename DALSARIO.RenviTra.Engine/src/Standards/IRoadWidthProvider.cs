/*
 * Supplies lane width per design standard ID, and shoulder and median widths per DesignType
 * through out parameters.
 */
namespace DALSARIO.RenviTra.Engine.Standards
{
  public interface IRoadWidthProvider
  {
    double GetLaneWidth(string designStandardID);
    void GetShoulderWidth(DesignType design, out double usableShoulderWidth, out double pavedShoulderWidth);
    void GetMedianWidth(DesignType design, out double minimum, out double desirable);
  }
}
