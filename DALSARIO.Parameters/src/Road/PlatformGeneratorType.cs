/*
 * Platform generator kinds with spaced-out values: Simple is 1 and Normal is 10.
 */
namespace DALSARIO.Parameters.Road
{
    public enum PlatformGeneratorType { Simple = 1, Normal = 10 } ;
}
