/*
 * Computes short-term storage as 0.06 × td × (Q − c − d), where Q comes from area and intensity
 * and c and d come from psd. The two subclasses differ only in three constants, which factor1 to
 * factor3 report as text and which should be kept equal to the numbers in the formula.
 */
namespace DALSARIO.PondCAD.Engine.OSD
{
	public abstract class SSRCalculator : ISSRCalculator
	{
		public static double GetQ(double totalCA, double I)
		{
			// 10000 = 1 Hectare
			// 1 / 3600 = 1 / no of seconds = convert mm/hr to mm/second

			return totalCA * (I / 3600.0 * 10000);
		}

		public double c { get; protected set; }
		public double d { get; protected set; }
		public double Q { get; protected set; }

		public abstract double Calculate(double psd, double totalCA, double I, double td);

		


		public abstract string factor1 { get; }
		public abstract string factor2 { get; }
		public abstract string factor3 { get; }
	}

	public class AboveGroundSSRCalc : SSRCalculator
	{
		public override double Calculate(double psd, double totalCA, double I, double td)
		{
			Q = GetQ(totalCA, I);
			// With psd 50, totalCA 1 and I 36, Q is 100, c is 33.71 and d is 5.35, so td 10 gives
			// 0.6 × 60.94 ≈ 36.56. A Q of 0 makes c and d infinite or NaN.
			c = 0.875 * psd * (1 - (0.459 * (psd / Q)));
			d = (0.214) * (psd * psd / Q);

			return 0.06 * td * (Q - c - d);
		}

		public override string factor1 { get { return "0.875"; } }
		public override string factor2 { get { return "0.459"; } }
		public override string factor3 { get { return "0.214"; } }
	}

	public class BelowGroundSSRCalc : SSRCalculator
	{
		public override double Calculate(double psd, double totalCA, double I, double td)
		{
			Q = GetQ(totalCA, I);
			c = 0.675 * psd * (1 - (0.392 * (psd / Q)));
			d = (0.117) * (psd * psd / Q);

			return 0.06 * td * (Q - c - d);
		}

		public override string factor1 { get { return "0.675"; } }
		public override string factor2 { get { return "0.392"; } }
		public override string factor3 { get { return "0.117"; } }
	}
}
