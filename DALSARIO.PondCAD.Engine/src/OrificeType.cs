/*
 * Orifice shapes: circular or rectangular.
 */
namespace DALSARIO.PondCAD.Engine
{
    public enum OrificeType
    {
        Circular,
        Rectangular
    }
}
