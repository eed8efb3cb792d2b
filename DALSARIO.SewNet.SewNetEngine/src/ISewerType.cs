/*
 * Per-type hydraulic contract: gradient bounds paired with a solver condition, velocity and
 * section geometry as functions of gradient, pump flow, a valid gradient range, and binary
 * serialization.
 */
using System.Collections.Generic;

namespace DALSARIO.SewNet.SewNetEngine
{
    public interface ISewerType : DALSARIO.Utilities.Interface.IMESSerialize
    {
        /// <summary>
        /// Each bound comes back paired with the solver's SolutionCondition rather than as a bare
        /// number.
        /// </summary>
        KeyValuePair<Geometry.EquationSolver.SolutionCondition, double> ComputeMinGradient(double minGradientConstraint, double minVelocityConstraint);
        KeyValuePair<Geometry.EquationSolver.SolutionCondition, double> ComputeMaxGradient(double minGradientConstraint, double minVelocityConstraint);

        double OldPipeVelocity(double gradient);
        double NewPipeVelocity(double gradient);
        double CrossSecArea(double gradient);
        double WettedPerimeter(double gradient);
        double HydraulicRadius(double gradient);

        double PumpFlow { get; }
        DoubleRange GetValidGradientRange(DoubleRange gradientConstraint, DoubleRange velocityConstraint);
    }
}
