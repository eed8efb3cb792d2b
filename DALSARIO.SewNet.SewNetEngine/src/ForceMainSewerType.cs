/*
 * Supplies preset gradient and velocity values for a sewer kind whose hydraulics are not solved
 * here. Gradient limits come straight from MinGradient and MaxGradient, velocity comes from
 * Velocity whatever the gradient, and flow-section geometry is reported as NaN. Serialization
 * writes a version number, the force-main properties and then the velocity. Reading switches on
 * that version, so streams written before velocity was stored still load.
 */
using System.Collections.Generic;
using System.IO;
using DALSARIO.Geometry.EquationSolver;
using DALSARIO.NodeBranchCompute.GradientCompute;
using DALSARIO.NodeBranchCompute.VelocityCompute;
using DALSARIO.Parameters.SewNet;
using DALSARIO.SewNet.SewNetEngine.ForceMain;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.SewNet.SewNetEngine
{
    public class ForceMainSewerType : ISewerType
    {
        private readonly Sewer _sewer;
        public ForceMainSewerProperties Properties { get; set; }

        public double MinGradient { get; set; }
        public double MaxGradient { get; set; }

        public double Velocity { get; set; }

        /// <summary>
        /// Scales PumpedFlow by 1000, so 0.05 becomes 50. It throws if Properties has not been set
        /// or deserialized yet.
        /// </summary>
        public double PumpFlow { get { return Properties.PumpedFlow*1000; } }

        public ForceMainSewerType(Sewer s)
        {
            _sewer = s;
        }

        /// <summary>
        /// Both bounds are the stored MinGradient and MaxGradient, because the compute methods
        /// ignore the constraint arguments. The range is null only when they are inverted:
        /// MinGradient 0.01 with MaxGradient 0.005 gives null.
        /// </summary>
        public DoubleRange GetValidGradientRange(DoubleRange gradientConstraint, DoubleRange velocityConstraint)
        {
            var serviceG = ComputeMinGradient(gradientConstraint.From, velocityConstraint.From).Value;
            var serviceG2 = ComputeMaxGradient(gradientConstraint.To, velocityConstraint.To).Value;

            double minGradient = serviceG;
            double maxGradient = serviceG2;

            if (minGradient > maxGradient) return null;
            return new DoubleRange(minGradient, maxGradient);
        }

        /// <summary>
        /// Set initial Value as tolerance
        /// </summary>
        /// <param name="minGradientConstraint"></param>
        /// <param name="minVelocityConstraint"></param>
        /// <returns></returns>
        public KeyValuePair<SolutionCondition, double> ComputeMinGradient(double minGradientConstraint, double minVelocityConstraint)
        {
            // Always reports Converge together with MinGradient; neither argument affects the
            // result.
            return new KeyValuePair<SolutionCondition, double>(SolutionCondition.Converge, MinGradient);
        }

        public KeyValuePair<SolutionCondition, double> ComputeMaxGradient(double minGradientConstraint, double minVelocityConstraint)
        {
            // Always reports Converge together with MaxGradient; neither argument affects the
            // result.
            return new KeyValuePair<SolutionCondition, double>(SolutionCondition.Converge, MaxGradient);
        }

        /// <summary>
        /// Old-pipe and new-pipe velocity are the same stored Velocity, whatever gradient is
        /// passed.
        /// </summary>
        public double OldPipeVelocity(double gradient)
        {
            return Velocity;
        }

        public double NewPipeVelocity(double gradient)
        {
            return Velocity;
        }

        /// <summary>
        /// Wetted perimeter, hydraulic radius and cross-section area are NaN here, and any
        /// arithmetic a caller does with them also yields NaN.
        /// </summary>
        public double WettedPerimeter(double gradient)
        {
            return double.NaN;
        }

        public double HydraulicRadius(double gradient)
        {
            return double.NaN;
        }

        public double CrossSecArea(double gradient)
        {
            return double.NaN;
        }

        public void Serialize(BinaryWriter writer)
        {
            // Version 2 layout: the int version, then the properties, then Velocity as a double.
            // Deserialize2 must read the fields in this same order.
            int version = 2;
            writer.Write(version);
            Properties.Serialize(writer);
            writer.Write(Velocity);
        }

        public void Deserialize(BinaryReader reader)
        {
            // Any version other than 1 or 2 throws SerializeVersionNotFound.
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    break;
                case 2:
                    Deserialize2(reader);
                    break;
                default:
                    throw new SerializeVersionNotFound(version);
            }
        }

        /// <summary>
        /// A version 1 stream holds only the properties, so Velocity keeps whatever value the
        /// object already had.
        /// </summary>
        private void Deserialize1(BinaryReader reader)
        {
            Properties = new ForceMainSewerProperties();
            Properties.Deserialize(reader);
        }

        private void Deserialize2(BinaryReader reader)
        {
           // Version 2 is the version 1 layout followed by one double, so it reuses Deserialize1
           // before reading the velocity.
           Deserialize1(reader);
           Velocity = reader.ReadDouble();
        }
    }
}
