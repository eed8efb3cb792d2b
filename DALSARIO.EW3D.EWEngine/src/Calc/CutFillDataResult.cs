/*
 * Immutable result that pairs a CGAPINet element coordinate set with its cut areas and fill areas;
 * all three values are set once by the constructor and only read afterwards.
 */
using ElementCoordinate3D = DALSARIO.CGAPINet.ElementCoordinate3D;

namespace DALSARIO.EW3D.EWEngine.Calc
{
    public class CutFillDataResult
    {
        public ElementCoordinate3D ElementCoordinate3D { get; }
        public CutFillPolyHoles CutAreas { get; }
        public CutFillPolyHoles FillAreas { get; }
        public CutFillDataResult(ElementCoordinate3D elementCoordinate3D, CutFillPolyHoles cutAreas, CutFillPolyHoles fillAreas)
        {
            ElementCoordinate3D = elementCoordinate3D;
            CutAreas = cutAreas;
            FillAreas = fillAreas;
        }

    }
}
