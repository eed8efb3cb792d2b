using System;
using DALSARIO.NodeBranchCompute.VelocityCompute;

namespace DALSARIO.SewNet.SewNetEngine.VelocityCompute
{
    /// <summary>
    /// Hazen-Williams velocity for a full pipe, or for a part-full circle when a water height is
    /// given. The constant 0.849 suits SI units.
    /// </summary>
    public class HazenWilliamVelocity : IVelocityEq
    {
        public double Cofficient { get; set; }
        public double Diameter { get; set; }
        public double Height { get; set; }

        public HazenWilliamVelocity(double coefficient, double diameter)
        {
            Cofficient = coefficient;
            Diameter = diameter;
            // NaN marks full-bore flow in the geometry properties.
            Height = double.NaN;
        }

        public HazenWilliamVelocity(double coefficient, double diameter, double waterHeight)
        {
            Cofficient = coefficient;
            Diameter = diameter;
            Height = waterHeight;
        }

        // Angle subtends to the centre of the circle to the arc
        public double angle
        {
            get
            {
                if (!double.IsNaN(Height))
                {
                    // Above half depth the angle is that of the dry segment, which Area and
                    // Perimeter subtract from the full circle.
                    if ((Height/Diameter) > 0.5)
                    {
                        return 2*Math.Acos(2*(Height/Diameter) - 1);
                    }
                    return 2*Math.Acos(((Diameter/2) - Height)/(Diameter/2));
                }
                return double.NaN;
            }
        }

        // Area of the circle segment
        public double Area
        {
            get
            {
                if (double.IsNaN(Height)) 
                {
                    return Math.PI * Math.Pow(Diameter / 2, 2);
                }

                return (Height/Diameter) > 0.5 ? Math.Pow((Diameter / 2), 2) * (Math.PI - 0.5 * (angle - Math.Sin(angle))) :
                    Math.Pow((Diameter / 2), 2) / 2 * (angle - Math.Sin(angle));
            }
        }

        // Perimeter of the circle segment
        public double Perimeter { 
	        get
	        {
                if (double.IsNaN(Height)) 
                {
                    return Math.PI * Diameter;
                }

                return (Height/Diameter) > 0.5 ? (Diameter/2) * ((2*Math.PI) - angle) : (Diameter/2) * angle;
            }
        }

        // Hydrualic Radius of the circle segment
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
            const double y = (0.849 * 0.54);
            // Derivative of 0.849 C R^0.63 S^0.54, so its factor is 0.849 times 0.54.
            return y * Cofficient * Math.Pow(Radius, 0.63) * Math.Pow(gradient, -0.46);
        }

// Function To Compute the Velocity with respect to the gradient of sewer
        public double Compute(double gradient)
        {
            return 0.849 * Cofficient * Math.Pow(Radius, 0.63) * Math.Pow(gradient, 0.54);
        }
    }
}
