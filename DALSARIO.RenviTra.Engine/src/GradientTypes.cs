/*
 * Enumerates how a gradient is expressed: Ratio (0) or Percentage (1).
 */
namespace DALSARIO.RenviTra.Engine
{
    public enum GradientTypes
    {
        Ratio,
        Percentage
    }
}
