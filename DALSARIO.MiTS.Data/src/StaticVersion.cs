/*
 * Holds the current version string as a compile-time constant.
 */
namespace DALSARIO.MiTS.Data
{
    public static class StaticVersion
    {
        public const string Current = "2.12.16.0";
    }
}
