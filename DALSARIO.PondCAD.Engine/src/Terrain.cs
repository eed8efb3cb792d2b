/*
 * Defines three terrain categories, from low-lying through mild to steep.
 */
namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public enum Terrain
    {
        /// <summary>
        /// As the first member, this is the default value (0).
        /// </summary>
        Lowlying,
        Mild,
        Steep
    }
}
