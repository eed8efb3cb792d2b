/*
 * Declares a converter class for slope platforms that has no members.
 */
namespace DALSARIO.EW3D.Data.Compatibility
{
    public class SlopePlatformConverter
    {
    }
}
