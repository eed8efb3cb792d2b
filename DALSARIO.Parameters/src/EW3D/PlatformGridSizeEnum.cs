/*
 * Preset platform grid sizes with explicit values from 1 to 20, after which UserDefined implicitly
 * becomes 21.
 */
namespace DALSARIO.Parameters.EW3D
{
    public enum PlatformGridSizeEnum
    {
        Lowest = 1,
        Low = 5,
        Medium = 10,
        High = 15,
        Highest = 20,
        UserDefined
    }
}
