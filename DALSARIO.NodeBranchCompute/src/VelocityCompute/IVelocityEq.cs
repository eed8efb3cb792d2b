/*
 * Velocity as a function of gradient, plus its derivative and the section's area, perimeter and
 * radius.
 */
using DALSARIO;

namespace DALSARIO.NodeBranchCompute.VelocityCompute
{
    public interface IVelocityEq
    {
        double Compute(double gradient);
        double ComputeDerivative(double gradient);
        double Area { get; }
        double Perimeter { get; }
        double Radius { get; }
    }
}
