/*
 * Outlet kinds: a pipe or a broad crested weir.
 */
namespace DALSARIO.PondCAD.Engine
{
    public enum OutletType
    {
        Pipe,
        BroadCrestedWeir
    }
}
