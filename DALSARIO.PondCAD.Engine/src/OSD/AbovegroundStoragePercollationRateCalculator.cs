/*
 * Both calculators return the smaller root of x² − a·x + b = 0 and keep a and b readable
 * afterwards; they differ only in their constants. If a² is below 4b, the square root is NaN and
 * so is the result.
 */
using System;

namespace DALSARIO.PondCAD.Engine.OSD
{
	#region PSD Calc

	public class AboveGroudStoragePSDCalc : IPSDCalculator
	{
		public double a { get; private set; }

		#region IPSDCalculator Members
		public double Calculate(double tc, double tcs, double Qa, double Qp)
		{
			a = (4 * Qa) / tc * (0.333 * tc * Qp / Qa + 0.75 * tc + 0.25 * tcs);
			b = 4 * Qa * Qp;
			return (a - Math.Sqrt(a * a - 4 * b)) * 0.5;
		}

		#endregion

		public double b { get; private set; }
	}

	public class BelowGroudStoragePSDCalc : IPSDCalculator
	{
		public double a { get; private set; }

		#region IPSDCalculator Members
		/// <summary>
		/// This is an explicit interface implementation, so it can be called only through an
		/// IPSDCalculator reference.
		/// </summary>
		double IPSDCalculator.Calculate(double tc, double tcs, double Qa, double Qp)
		{
			a = (8.548 * Qa) / tc * (0.333 * tc * Qp / Qa + 0.35 * tc + 0.65 * tcs);
			b = 8.548 * Qa * Qp;
			return (a - Math.Sqrt(a * a - 4 * b)) * 0.5;
		}

		#endregion
		public double b { get; private set; }
	}

	#endregion
}
