/*
 * Contract for view commands: zooming, switching between orthographic and perspective projection,
 * and choosing topo or contour rendering.
 */
namespace DALSARIO.EW3D.EWReport.Interface
{
    public interface IViewPresenter
    {
        void ZoomAll();
        void ZoomExtent();
        void Orthographic();
        void Perspective();
        void TopoRender();
        void ContourRender();
    }
}
