/*
 * Contract for a segment with a settable Length that converts to a LineD.
 */
namespace DALSARIO.RenviTra.Engine
{
  using DALSARIO.Geometry;

  public interface IStraightLineSegment
  {
    double Length { get; set; }
    LineD ToLineD();
  }
}
