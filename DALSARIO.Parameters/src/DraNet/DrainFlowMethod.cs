/*
 * Selects the drain flow calculation: constant average velocity or the Manning equation.
 */
namespace DALSARIO.Parameters.DraNet
{
    public enum DrainFlowMethod
    {
        ConstantAverageVelocity,
        ManningEquation
    }
}
