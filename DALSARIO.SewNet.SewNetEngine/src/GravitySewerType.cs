/*
 * Works out allowed gradients, flow velocities and flow-section geometry for a gravity sewer from
 * the owning Sewer's diameter, coefficients and chosen velocity equation. Each calculation builds
 * a fresh equation object through CreateGradientEquation or CreateVelocityEquation. The choice of
 * object depends on Sewer.VelocityEq and, for Hazen-Williams and Manning, on whether part-full
 * circular flow is set. Gradient limits are computed with both the new-pipe and old-pipe
 * coefficient sets and the stricter result is kept. GetValidGradientRange then combines those
 * limits with the Sewer's capacity minimum and any fixed gradient. No data of its own is
 * serialized.
 */
using DALSARIO.Geometry.EquationSolver;
using DALSARIO.NodeBranchCompute.GradientCompute;
using DALSARIO.NodeBranchCompute.VelocityCompute;
using DALSARIO.Parameters.SewNet;
using DALSARIO.SewNet.SewNetEngine.GradientCompute;
using DALSARIO.SewNet.SewNetEngine.VelocityCompute;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;

namespace DALSARIO.SewNet.SewNetEngine
{
    public class GravitySewerType : ISewerType
    {
        private readonly Sewer _sewer;
        public GravitySewerType(Sewer s)
        {
            _sewer = s;
        }
        /// <summary>
        /// The lower bound is the larger of the velocity-based minimum and
        /// MinGradientDueToCapacity. For example, a velocity minimum of 0.004 with a capacity
        /// minimum of 0.005 gives 0.005, and with an upper bound of 0.02 the result is [0.005,
        /// 0.02]. When FixGradient is set the range collapses to the sewer's own gradient: 0.01
        /// gives [0.01, 0.01], while 0.03 lies outside and gives null. Otherwise an empty range
        /// (min &gt; max) gives null.
        /// </summary>
        public DoubleRange GetValidGradientRange(DoubleRange gradientConstraint,
                                                 DoubleRange velocityConstraint)
        {
            var minGradient = Math.Max(ComputeMinGradient(gradientConstraint.From, velocityConstraint.From).Value,
                _sewer.MinGradientDueToCapacity());
            var maxGradient = ComputeMaxGradient(gradientConstraint.To, velocityConstraint.To).Value;
            if (_sewer.FixGradient)
            {
                if (_sewer.Gradient < minGradient || _sewer.Gradient > maxGradient) return null;
                return new DoubleRange(_sewer.Gradient, _sewer.Gradient);
            }
            if (minGradient > maxGradient || minGradient < _sewer.MinGradientDueToCapacity()) return null;
            return new DoubleRange(minGradient, maxGradient);
        }

        /// <summary>
        /// Computes the gradient needed to reach the minimum velocity using the new-pipe
        /// coefficients first and then the old-pipe ones. It keeps whichever is larger, together
        /// with that equation's SolutionCondition, then raises the result to at least the gradient
        /// constraint. For example, new-pipe 0.002, old-pipe 0.003 and a constraint of 0.0025 give
        /// 0.003 with the old-pipe condition. The condition stays the chosen pipe's even when the
        /// constraint wins.
        /// </summary>
        public KeyValuePair<SolutionCondition, double> ComputeMinGradient(double minGradientConstraint, double minVelocityConstraint)
        {
            var oldpipe = CreateGradientEquation(_sewer.SewerProperties.RoughnessCoefficient_NewPipe,
                                                          _sewer.SewerProperties.HazenWilliam_NewPipe,
                                                          _sewer.SewerProperties.ManningCoefficient_NewPipe);
            var newPipe = new KeyValuePair<SolutionCondition, double>(oldpipe.SolutionState,
                                                                      oldpipe.ComputeGradient(minVelocityConstraint));
            var oldPipe = CreateGradientEquation(_sewer.SewerProperties.RoughnessCoefficient_OldPipe,
                                 _sewer.SewerProperties.HazenWilliam_OldPipe,
                                 _sewer.SewerProperties.ManningCoefficient_OldPipe);
            var minv2 = new KeyValuePair<SolutionCondition, double>(oldPipe.SolutionState,
                                                                    oldPipe.ComputeGradient(minVelocityConstraint));

            if (minv2.Value > newPipe.Value) newPipe = minv2;

            return new KeyValuePair<SolutionCondition, double>(newPipe.Key, Math.Max(minGradientConstraint, newPipe.Value));
        }

        /// <summary>
        /// The mirror of ComputeMinGradient. The gradient for the maximum velocity is taken as the
        /// smaller of the new-pipe and old-pipe results, then capped by the constraint. For
        /// example, new-pipe 0.05, old-pipe 0.04 and a constraint of 0.03 give 0.03, carrying the
        /// old-pipe SolutionCondition.
        /// </summary>
        public KeyValuePair<SolutionCondition, double> ComputeMaxGradient(double maxGradientConstraint, double maxVelocityConstraint)
        {
            var oldpipe = CreateGradientEquation(_sewer.SewerProperties.RoughnessCoefficient_NewPipe,
                                  _sewer.SewerProperties.HazenWilliam_NewPipe,
                                  _sewer.SewerProperties.ManningCoefficient_NewPipe);
            var newpipe = new KeyValuePair<SolutionCondition, double>(oldpipe.SolutionState,
                                      oldpipe.ComputeGradient(maxVelocityConstraint));

            var newpipe2 = CreateGradientEquation(_sewer.SewerProperties.RoughnessCoefficient_OldPipe,
                                   _sewer.SewerProperties.HazenWilliam_OldPipe,
                                   _sewer.SewerProperties.ManningCoefficient_OldPipe);
            var maxv2 = new KeyValuePair<SolutionCondition, double>(newpipe2.SolutionState,
                                                         newpipe2.ComputeGradient(maxVelocityConstraint));
            if (maxv2.Value < newpipe.Value) newpipe = maxv2;
            return new KeyValuePair<SolutionCondition, double>(newpipe.Key, Math.Min(maxGradientConstraint, newpipe.Value));
        }

        /// <summary>
        /// Velocity at the given gradient, using the old-pipe coefficient set.
        /// </summary>
        public double OldPipeVelocity(double gradient)
        {
            return CreateVelocityEquation(_sewer.SewerProperties.RoughnessCoefficient_OldPipe,
                                                   _sewer.SewerProperties.HazenWilliam_OldPipe,
                                                   _sewer.SewerProperties.ManningCoefficient_OldPipe).Compute(gradient);
        }

        /// <summary>
        /// Velocity at the given gradient, using the new-pipe coefficient set.
        /// </summary>
        public double NewPipeVelocity(double gradient)
        {
            return CreateVelocityEquation(_sewer.SewerProperties.RoughnessCoefficient_NewPipe,
                                                  _sewer.SewerProperties.HazenWilliam_NewPipe,
                                                  _sewer.SewerProperties.ManningCoefficient_NewPipe).Compute(gradient);
        }

        /// <summary>
        /// Compute runs first and its velocity result is discarded; only Area is returned, read
        /// from the same new-pipe equation object after that call.
        /// </summary>
        public double CrossSecArea(double gradient)
        {
            var newPipe = CreateVelocityEquation(_sewer.SewerProperties.RoughnessCoefficient_NewPipe,
                                               _sewer.SewerProperties.HazenWilliam_NewPipe,
                                               _sewer.SewerProperties.ManningCoefficient_NewPipe);
            newPipe.Compute(gradient);
            return newPipe.Area;
        }
        /// <summary>
        /// Same pattern as CrossSecArea, returning Perimeter instead.
        /// </summary>
        public double WettedPerimeter(double gradient)
        {
            var newPipe = CreateVelocityEquation(_sewer.SewerProperties.RoughnessCoefficient_NewPipe,
                                               _sewer.SewerProperties.HazenWilliam_NewPipe,
                                               _sewer.SewerProperties.ManningCoefficient_NewPipe);
            newPipe.Compute(gradient);
            return newPipe.Perimeter;
        }

        /// <summary>
        /// Same pattern as CrossSecArea, returning Radius instead.
        /// </summary>
        public double HydraulicRadius(double gradient)
        {
            var newPipe = CreateVelocityEquation(_sewer.SewerProperties.RoughnessCoefficient_NewPipe,
                                               _sewer.SewerProperties.HazenWilliam_NewPipe,
                                               _sewer.SewerProperties.ManningCoefficient_NewPipe);
            newPipe.Compute(gradient);
            return newPipe.Radius;
        }
       

        /// <summary>
        /// Each branch uses only its own coefficient. Colebrook-White gets the roughness scaled by
        /// 0.001 (1.5 becomes 0.0015) and a solver tolerance of 0.000001. Hazen-Williams and
        /// Manning receive a flow depth when part-full flow is set: a diameter of 0.3 with a
        /// proportional depth of 0.75 gives 0.225. Any other VelocityEq throws
        /// NotImplementedException.
        /// </summary>
        internal IGradientCompute CreateGradientEquation(double roughnessCoefficient, double hazenWilliam, double manningCoefficient)
        {
            if (_sewer.VelocityEq == VelocityEquation.ColebrookWhite)
            {
                return new ColeBrookWhiteGradient(_sewer.SewerProperties.GravityConstant,
                                                  _sewer.DiameterM, 
                                                  roughnessCoefficient * 0.001,
                                                  _sewer.SewerProperties.Viscosity) { Tolerance = 0.000001 };
            }
            if (_sewer.VelocityEq == VelocityEquation.HazenWilliams)
            {
                if (_sewer.pipeDesign.PartFullCircularPipeFlow)
                    return new HazenWilliamGradient(hazenWilliam, _sewer.DiameterM,
                        _sewer.DiameterM * _sewer.pipeDesign.ProportionalDepth);
                return new HazenWilliamGradient(hazenWilliam, _sewer.DiameterM);
            }
            if (_sewer.VelocityEq == VelocityEquation.Manning)
            {
                if (_sewer.pipeDesign.PartFullCircularPipeFlow)
                    return new ManningGradient(_sewer.DiameterM, manningCoefficient,
                        _sewer.DiameterM * _sewer.pipeDesign.ProportionalDepth);
                return new ManningGradient(_sewer.DiameterM, manningCoefficient);
            }
            throw new NotImplementedException();
        }

        /// <summary>
        /// Branches the same way as CreateGradientEquation. The Colebrook-White constructor takes
        /// its arguments in a different order and gets no tolerance setting.
        /// </summary>
        internal IVelocityEq CreateVelocityEquation(double roughnessCoefficient, double hazenWilliam, double manningCoefficient)
        {
            if (_sewer.VelocityEq == VelocityEquation.ColebrookWhite)
            {
                return new ColebrookWhiteVelocity(roughnessCoefficient *0.001 , _sewer.SewerProperties.Viscosity,
                                                  _sewer.DiameterM, _sewer.SewerProperties.GravityConstant);
            }

            if (_sewer.VelocityEq == VelocityEquation.HazenWilliams)
            {
                if (_sewer.pipeDesign.PartFullCircularPipeFlow)
                    return new HazenWilliamVelocity(hazenWilliam, _sewer.DiameterM,
                        _sewer.DiameterM * _sewer.pipeDesign.ProportionalDepth);
                return new HazenWilliamVelocity(hazenWilliam, _sewer.DiameterM);
            }
            if (_sewer.VelocityEq == VelocityEquation.Manning)
            {
                if (_sewer.pipeDesign.PartFullCircularPipeFlow)
                    return new ManningVelocity(_sewer.DiameterM, manningCoefficient,
                        _sewer.DiameterM * _sewer.pipeDesign.ProportionalDepth);
                return new ManningVelocity(_sewer.DiameterM, manningCoefficient);
            }
            throw new NotImplementedException();
        }

        /// <summary>
        /// Always zero. When PECalculator sums pump flow, a zero here makes it pass on the start
        /// node's pump flow instead.
        /// </summary>
        public double PumpFlow { get { return 0; } }

        /// <summary>
        /// Serialize writes no bytes and Deserialize reads none, so this type adds nothing to a
        /// stream; its inputs are read from the owning Sewer.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
        }

        public void Deserialize(BinaryReader reader)
        {
        }
    }
}
