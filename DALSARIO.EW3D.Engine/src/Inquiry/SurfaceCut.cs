/*
 * Compares a base surface with a comparison surface through SectionCutter, using a GenCutSection2
 * built from both surfaces and null.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.EW3D.EWReport;

namespace DALSARIO.EW3D.Engine.Inquiry
{
    public class SurfaceCut : SectionCutter
    {
        public SurfaceCut(ElementCoordinate3D baseSurface, ElementCoordinate3D comparisonSurface) : 
            base(new GenCutSection2(baseSurface, comparisonSurface, null))
        {
        }
    }
}
