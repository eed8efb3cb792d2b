/*
 * Gives each 3D view context its own Scale, created along with the context.
 */
namespace DALSARIO.MiTS.Common.VM.ThreeDView
{
  public class ThreeDViewContext
  {
    public Scale Scale { get; } = new Scale();
  }
}
