/*
 * Enumerates the cut/fill colour options Both and MonoChromeOnly.
 */
namespace DALSARIO.EW3D.EWReport.Presenter
{
    public enum CutFillColorEnum
    {
        Both,
        MonoChromeOnly
    }
}
