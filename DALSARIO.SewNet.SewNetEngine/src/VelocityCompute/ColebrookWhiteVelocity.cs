using System;
using DALSARIO.NodeBranchCompute.VelocityCompute;

namespace DALSARIO.SewNet.SewNetEngine.VelocityCompute
{
    /// <summary>
    /// Full-bore velocity from the Colebrook-White equation; units must be consistent, with
    /// DiameterM in metres.
    /// </summary>
    public class ColebrookWhiteVelocity : IVelocityEq
    {
        public double RoughCoefficient { get; set; }
        public double GravityConstant { get; set; }
        public double DiameterM { get; set; }
        public double Viscosity { get; set; }

        public ColebrookWhiteVelocity(double ks,double viscosity,double d, double g)
        {
            this.RoughCoefficient = ks;
            this.Viscosity = viscosity;
            this.DiameterM = d;
            this.GravityConstant = g;
        }
        
        // Function To compute the derivative of the velocity with respect to the gradient of sewer 
        public double ComputeDerivative(double gradient)
        {
            double constantValue = gradient * DiameterM;
            double t=Math.Sqrt(constantValue*GravityConstant);

            double u = 1 / 3.7;

            double v = (2.51 * Viscosity) / (Math.Sqrt(2) * DiameterM * t) + (u * RoughCoefficient) / (DiameterM);

            double dVdT_1 = 1.09008 * Viscosity / (DiameterM * gradient * v);

            double dVdT_2 = Math.Sqrt(2) * DiameterM * GravityConstant * Math.Log10(v) / t;

            return dVdT_1 - dVdT_2;
        }

        // Function To Compute the Velocity with respect to the gradient of sewer
        public double Compute(double gradient)
        {
            // V = -2 sqrt(2gDS) log10(ks/3.7D + 2.51 nu/(D sqrt(2gDS))). The logarithm is negative
            // for realistic inputs, so V is positive; a gradient of zero or less gives NaN or
            // infinity.
            return -2 * Math.Sqrt(2 * GravityConstant * DiameterM * gradient) *
                   Math.Log10(RoughCoefficient / (3.7 * DiameterM) +
                              2.51 * Viscosity / (DiameterM * Math.Sqrt(2 * GravityConstant * DiameterM * gradient)));
        }

        // Area of Conduit = (PI * (w**2)) / 4
        public double Area
        {
            get { return Math.PI * Math.Pow(DiameterM / 2, 2); }
        }

        // Perimeter of Conduit = PI * w
        public double Perimeter
        {
            get { return Math.PI * DiameterM; }
        }

        // Hydraulic Radius = Area / Perimeter
        public double Radius
        {
            get { return Area / Perimeter; }
        }
    }
}
