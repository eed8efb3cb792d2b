/*
 * Classifies a result as cut, fill, or neither.
 */
namespace DALSARIO.EW3D.EWEngine.Calc
{
    public enum CutFillEnum
    {
        Cut,
        Fill,
        NoCutNoFill
    }
}
