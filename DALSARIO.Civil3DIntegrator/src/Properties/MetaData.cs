/*
 * Holds the product name as a compile-time constant.
 */
namespace DALSARIO.Civil3DIntegrator.Properties
{
    public static class MetaData
    {
        public const string ProductName = "MCIntegrator 2023";
    }
}
