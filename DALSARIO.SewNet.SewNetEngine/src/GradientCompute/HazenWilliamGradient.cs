/*
 * Gives the Hazen-Williams friction gradient for a velocity in a circular pipe, either full or
 * part full. With no water height the pipe is treated as full. With a height, the wet area and
 * perimeter come from the central angle of the water surface, and their ratio is the hydraulic
 * radius used in the formula. SolutionState always reports Converge because the result is
 * closed-form.
 */
using System;

using DALSARIO.NodeBranchCompute.GradientCompute;
using DALSARIO.Geometry.EquationSolver;

namespace DALSARIO.SewNet.SewNetEngine.GradientCompute
{
    public class HazenWilliamGradient : IGradientCompute
    {
        public double Coefficient { get; set; }
        public double Diameter { get; set; }

        public double Height { get; set; }

        public SolutionCondition SolutionState { get => SolutionCondition.Converge; }

        public HazenWilliamGradient(double coefficient, double diameter)
        {
            Coefficient = coefficient;
            Diameter = diameter;
            Height = double.NaN;
        }

        public HazenWilliamGradient(double coefficient, double diameter, double waterHeight)
        {
            Coefficient = coefficient;
            Diameter = diameter;
            Height = waterHeight;
        }

        /// <summary>
        /// Below half depth this is the wet segment's angle. Above half depth it is the dry
        /// segment's angle, which Area and Perimeter subtract from the full circle. At exactly half
        /// depth it is π, so the area is half the circle.
        /// </summary>
        public double angle
        {
            get
            {
                if (!double.IsNaN(Height))
                {
                    if (Height / Diameter > 0.5)
                    {
                        return 2 * Math.Acos(2 * Height / Diameter - 1);
                    }
                    return 2 * Math.Acos((Diameter / 2 - Height) / (Diameter / 2));
                }
                return double.NaN;
            }
        }
        /// <summary>
        /// The wet cross section area of the pipe
        /// </summary>
        public double Area
        {
            get
            {
                // NaN height means a full pipe: the area is πD²/4 and the perimeter is πD.
                if (double.IsNaN(Height))
                {
                    return Math.PI * Math.Pow(Diameter / 2, 2.0);
                }
                if (Height / Diameter > 0.5)
                {
                    return Math.Pow(Diameter / 2, 2.0) * (Math.PI - 0.5 * (angle - Math.Sin(angle)));
                }
                return Math.Pow(Diameter / 2, 2.0) / 2.0 * (angle - Math.Sin(angle));
            }
        }

        public double Perimeter
        {
            get
            {
                if (double.IsNaN(Height))
                {
                    return Math.PI * Diameter;
                }
                if (Height / Diameter > 0.5)
                {
                    return Diameter / 2 * (2 * Math.PI - angle);
                }
                return Diameter / 2 * angle;
            }

        }

        /// <summary>
        /// Hydraulic radius; a full pipe gives D/4, for example 0.05 for D = 0.2.
        /// </summary>
        public double Radius { get => Area / Perimeter; }

        /// <summary>
        /// Inverts v = 0.849·C·R^0.63·S^0.54, since the exponent is 1/0.54. Example: C = 120 and R
        /// = 0.05 give about 15.43, so v = 1 yields S ≈ 0.0063.
        /// </summary>
        public double ComputeGradient(double velocity)
        {
            double velocityAtUnitSlope = 0.8490 * Coefficient * Math.Pow(Radius, 0.63);
            return Math.Pow(velocity / velocityAtUnitSlope, 1.8518518518518516);
        }

    }
}
