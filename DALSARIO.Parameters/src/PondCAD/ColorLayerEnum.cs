/*
 * PondCAD colour layer indices, numbered explicitly from 0 to 10. Inlet and Outlet are each
 * followed by their bound layer.
 */
namespace DALSARIO.Parameters.PondCAD
{
    public enum ColorLayerEnum
    {
        Inlet = 0,
        InletBound = 1,
        Outlet = 2,
        OutletBound = 3,
        PondOutline = 4,
        GroundLevel = 5,
        BRC = 6,
        Grass = 7,
        Title = 8,
        MiscText = 9,
        Dimensions = 10,
    }
}
