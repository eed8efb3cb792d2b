/*
 * Two RWH detailing shapes: rectangular or circular.
 */
namespace DALSARIO.PondCAD.Engine
{
    public enum RWHDetailingType
    {
        Rectangular,
        Circular
    }
}
