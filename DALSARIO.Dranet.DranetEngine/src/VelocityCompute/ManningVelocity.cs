/*
 * Computes flow velocity with Manning's equation, V = R^(2/3)·√S / n, where the hydraulic radius R
 * is flow area over wetted perimeter. For area 0.5, perimeter 2, n = 0.013 and gradient 0.001, R
 * is 0.25 and V is about 0.966.
 */
using System;
using DALSARIO.NodeBranchCompute.VelocityCompute;

namespace DALSARIO.Dranet.DranetEngine.VelocityCompute
{
	public class ManningVelocity : IVelocityEq
	{
		public ManningVelocity(double wettedPerimeter, double flowArea, double manCofficient)
		{
			CrossSectionArea = flowArea;
			WettedPerimeter = wettedPerimeter;
			ManningCoefficient = manCofficient;
		}

		public double ManningCoefficient { get; set; }

		public double CrossSectionArea { get; set; }

		public double Area => CrossSectionArea;

		public double WettedPerimeter { get; set; }

		public double Perimeter => WettedPerimeter;

		/// <summary>
		/// A zero wetted perimeter gives infinity or NaN.
		/// </summary>
		public double Radius => CrossSectionArea / WettedPerimeter;

		public double Compute(double gradient)
		{

			// A negative gradient gives NaN from the square root; an n of zero gives infinity.
			return Math.Pow(Radius, 2.0 / 3.0) * Math.Pow(gradient, 0.5) / ManningCoefficient;
		}

		public double ComputeDerivative(double gradient)
		{
			throw new NotImplementedException();
		}
	}
}
