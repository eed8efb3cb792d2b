/*
 * Carries the layer and hatch style that wall renderers give their figures.
 */
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.EW3D.EWReport.View
{
    public class DrawingSettings
    {
        public vdLayer Layer { get; set; }

        public vdHatchProperties HatchProperties { get; set; }
    }
}
