/*
 * Names the BioFD drawing's colour layers, from drains and outlets to text and dimensions.
 */
namespace DALSARIO.Parameters.BioFD
{
    public enum ColorLayerEnum
    {
        PrimaryDrain,
        SecondaryDrain,
        Outlet,
        Arrow,
        Field,
        DrainageCell,
        Brick,
        Grass,
        Title,
        MiscText,
        Dimensions
    }
}
