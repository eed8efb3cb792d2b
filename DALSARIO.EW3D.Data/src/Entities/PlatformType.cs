/*
 * Enumerates platform kinds; Other is first, so it is the default value.
 */
namespace DALSARIO.EW3D.Data.Entities
{
    public enum PlatformType
    {
        Other,
        Residential,
        Road,
        Pond,
        OptimizationSetting,
        Perforate
    }
}
