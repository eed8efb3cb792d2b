/*
 * Iteration works on gradient (0), diameter (1) or both (2).
 */
namespace DALSARIO.Parameters.SewNet
{
    public enum IterationType
    {
        Gradient,
        Diameter,
        Both
    }
}
