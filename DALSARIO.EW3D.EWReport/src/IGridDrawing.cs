/*
 * Contract for clearing a drawing, drawing a grid, and placing values at points.
 */
namespace DALSARIO.EW3D.EWReport
{
    using DALSARIO.Geometry;

    public interface IGridDrawing<TValue, TGrid>
    {
        void Clear();

        void DrawGrid(TGrid grid);

        void DrawValue(PointD point, TValue value);
    }
}
