/*
 * Exposes a VectorDraw vdDocument together with Redraw and Activate calls.
 */
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.OutputBase
{
    public interface IThreadSafeRedrawable
    {
        vdDocument Document { get; }

        void Redraw();

        void Activate();
    }
}
