/*
 * Contract that describes a viewport: drawing centre, width, height, scale and rotation direction.
 */
namespace DALSARIO.EW3D.EWReport.View.CutSectionView2
{
    using DALSARIO.Geometry;

    public interface IViewportInformation
    {
        PointD DrawingCenter { get; }

        double Width { get; }

        double Height { get; }

        PointD Scale { get; }

        PointD RotateDir { get; }
    }
}
