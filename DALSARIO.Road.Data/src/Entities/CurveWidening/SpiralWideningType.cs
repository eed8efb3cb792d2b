/*
 * How widening applies across a spiral: on the inside only, or on both sides.
 */
namespace DALSARIO.Road.Data.Entities.CurveWidening
{
    public enum SpiralWideningType
    {
        InsideOnly = 0,
        BothSides
    }
}
