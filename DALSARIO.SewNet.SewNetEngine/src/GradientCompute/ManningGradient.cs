/*
 * Gives the Manning friction gradient for a velocity in a circular pipe. The pipe is treated as
 * full when no water height is given. Otherwise it is part full, with the wet area and perimeter
 * taken from the water-surface angle and their ratio used as hydraulic radius. SolutionState
 * always reports Converge since the gradient is closed-form.
 */
using System;

using DALSARIO.NodeBranchCompute.GradientCompute;
using DALSARIO.Geometry.EquationSolver;

namespace DALSARIO.SewNet.SewNetEngine.GradientCompute
{
    public class ManningGradient : IGradientCompute
    {
        public double Diameter { get; set; }
        public double Height { get; set; }
        public double ManningCoefficient { get; set; }

        public SolutionCondition SolutionState { get => SolutionCondition.Converge; }

        public ManningGradient(double diameter, double manCofficient)
        {
            Diameter = diameter;
            Height = double.NaN;
            ManningCoefficient = manCofficient;
        }

        public ManningGradient(double diameter, double manCofficient, double waterHeight)
        {
            Diameter = diameter;
            ManningCoefficient = manCofficient;
            Height = waterHeight;
        }

        /// <summary>
        /// Above half depth this is the dry segment's angle, which CrossSectionArea and
        /// WettedPerimeter subtract from the full circle. Below half depth it is the wet segment's
        /// angle.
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
        public double CrossSectionArea
        {
            get
            {
                // NaN height means a full pipe with area πD²/4.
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

        public double WettedPerimeter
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
        /// Hydraulic radius; a full pipe gives D/4.
        /// </summary>
        public double R { get => CrossSectionArea / WettedPerimeter; }


        /// <summary>
        /// Manning's v = R^(2/3)·S^(1/2)/n solved for S. Example: n = 0.013, v = 1 and R = 0.05
        /// give R^(2/3) ≈ 0.136 and S ≈ 0.0092.
        /// </summary>
        public double ComputeGradient(double velocity)
        {
            double radiusToTwoThirds = Math.Pow(R, 2.0 / 3);
            return Math.Pow(ManningCoefficient * velocity / radiusToTwoThirds, 2.0);
        }

    }
}
