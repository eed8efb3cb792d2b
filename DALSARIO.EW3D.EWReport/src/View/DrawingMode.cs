/*
 * Enumerates the drawing modes: normal drawing or surface comparison.
 */
namespace DALSARIO.EW3D.EWReport.View
{
    public enum DrawingMode
    {
        Normal,
        SurfaceComparison
    }
}
