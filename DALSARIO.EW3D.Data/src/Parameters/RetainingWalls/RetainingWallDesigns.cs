/*
 * Lists the eight retaining wall design shapes; Trapezoid is first, so it is the default.
 */
namespace DALSARIO.EW3D.Data.Parameters.RetainingWalls
{
    public enum RetainingWallDesigns
    {
        Trapezoid,
        LShape,
        InvertedLShape,
        InvertedTShape,
        ShapeI,
        SoilNail,
        LAndSoilNail,
        LAndIShape
    }
}
