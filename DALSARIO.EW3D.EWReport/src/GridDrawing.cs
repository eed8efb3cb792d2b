/*
 * Base for drawers that write into a VectorDraw document; SetDocument must be called before Clear,
 * DrawGrid or DrawValue, which subclasses implement against the protected Document field.
 */
using DALSARIO.Geometry;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.EW3D.EWReport
{
    public abstract class GridDrawing : IGridDrawing<double, System.Collections.Generic.List<LineD>>
    {
        protected vdDocument Document;

        public void SetDocument(vdDocument document)
        {
            Document = document;
        }

        public abstract void Clear();
        public abstract void DrawGrid(System.Collections.Generic.List<LineD> grid);
        public abstract void DrawValue(PointD point, double value);
    }
}
