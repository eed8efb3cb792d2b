/*
 * Two OSD placements, Above and Below.
 */
namespace DALSARIO.PondCAD.Engine
{
    public enum OSDType
    {
        Above,
        Below
    }
}
