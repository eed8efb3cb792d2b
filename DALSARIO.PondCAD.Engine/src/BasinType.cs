/*
 * Marks a basin as dry or wet; there are two members.
 */
namespace DALSARIO.PondCAD.Engine
{
    public enum BasinType
    {
        Dry,
        Wet
    }
}
