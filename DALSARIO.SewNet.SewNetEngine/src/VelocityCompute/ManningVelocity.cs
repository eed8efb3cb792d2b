using System;
using DALSARIO.NodeBranchCompute.VelocityCompute;

namespace DALSARIO.SewNet.SewNetEngine.VelocityCompute
{
    /// <summary>
    /// Implementation of the Manning Velocity equation
    /// </summary>
    public class ManningVelocity : IVelocityEq
    {
        public double Diameter { get; set; }

        public double Height { get; set; }

        public double ManningCoefficient { get; set; }

        public ManningVelocity(double diameter, double manCofficient)
        {
            Diameter = diameter;
            // NaN marks full-bore flow; Area and Perimeter then use the whole circle.
            Height = double.NaN;
            this.ManningCoefficient = manCofficient;
        }

        public ManningVelocity(double diameter, double manCofficient, double waterHeight)
        {
            Diameter = diameter;
            this.ManningCoefficient = manCofficient;
            Height = waterHeight;
        }


        // Computes the angle of the circle segment
        public double angle
        {
            get
            {
                if (!double.IsNaN(Height))
                {
                    // Above half depth this is the dry segment's angle. Example: height 0.75 D
                    // gives 2 acos(0.5), about 2.094 rad, and perimeter (D/2)(2 pi - 2.094).
                    if ((Height / Diameter) > 0.5)
                    {
                        return 2*Math.Acos(2*(Height/Diameter) - 1);
                    }
                    return 2*Math.Acos(((Diameter/2) - Height)/(Diameter/2));
                }
                return double.NaN;
            }
        }

        
        // area of the circle segment
        public double Area
        {
            get
            {
                if (double.IsNaN(Height))
                {
                    return Math.PI * Math.Pow(Diameter / 2, 2);
                }

                return (Height / Diameter) > 0.5 ? Math.Pow((Diameter / 2), 2) * (Math.PI - 0.5 * (angle - Math.Sin(angle))) :
                    Math.Pow((Diameter / 2), 2) / 2 * (angle - Math.Sin(angle));
            }
        }

        // Perimeter of circle segment
        public double Perimeter { 
	        get
	        {
                if (double.IsNaN(Height))
                {
                    return Math.PI * Diameter;
                }

                return (Height / Diameter) > 0.5 ? (Diameter / 2) * ((2 * Math.PI) - angle) : (Diameter / 2) * angle;
            }
        }

        // Hydraulic Radius of circle segment
        public double Radius
        {
            get
            {
                return Area / Perimeter;
            }
        }


        // Function To compute the derivative of the velocity with respect to the gradient of sewer
        public double ComputeDerivative(double gradient)
        {
            // Derivative of R^(2/3) S^0.5 / n. Here it divides by ManningCoefficient as
            // Compute does.
            return 0.5 * Math.Pow(Radius, 2.0 / 3.0) / ManningCoefficient * Math.Pow(gradient, -0.5);
        }

        // Function To Compute the Velocity with respect to the gradient of sewer
        public double Compute(double gradient)
        {
            // V = R^(2/3) S^(1/2) / n. Example: D 0.3 m full, R 0.075, S 0.01, n 0.013 gives about
            // 1.37 m/s.
            return Math.Pow(Radius, 2.0/3.0)*Math.Pow(gradient, 0.5)/ManningCoefficient;
        }
    }
}
