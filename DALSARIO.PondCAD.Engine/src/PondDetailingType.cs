/*
 * Pond geometry kinds, reported through PondType; e.g. RectangularPond gives Rectangular.
 */
namespace DALSARIO.PondCAD.Engine
{
    public enum PondDetailingType
    {
        Rectangular,
        Circular,
        Irregular,
        DetDrain,
        CircularPipe,
        RectanglePipe
    }
}
