/*
 * Contract for the sub-platform presenter; its only member exposes a framed VectorDraw control.
 */
namespace DALSARIO.EW3D.EWReport.Presenter
{
    using DALSARIO.Geometry;
    using DALSARIO.Parameters.EW3D;
    using DALSARIO.VectorDrawUtilities.WinForm;

    using VectorDraw.Professional.vdCollections;
    using VectorDraw.Professional.vdFigures;
    using VectorDraw.Professional.vdObjects;

    /// <summary>
    /// Sub-Platform View(EW3D.Overall页面) Presenter
    /// </summary>
    public interface ISubPlatformPresenter
    {
        vdControls.vdFramedControl VdFrameControl { get; }
    }
}
