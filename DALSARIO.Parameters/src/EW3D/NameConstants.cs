/*
 * Holds the display strings used by the OverrideName attributes of the EW3D DrainType.
 */
namespace DALSARIO.Parameters.EW3D
{
    public static class NameConstants
    {
        public const string VShapedBermDrain = "V-shaped berm drain";
        public const string NoBermDrain = "No berm drain";
    }
}
