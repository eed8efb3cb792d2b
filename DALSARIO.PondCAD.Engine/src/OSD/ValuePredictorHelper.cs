using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD
{
	public static class ValuePredictorHelper
	{
		/// <summary>
		/// Not read by any shown method; SuggestPondSizingDefaulttcs uses tc / 3 instead.
		/// </summary>
		static Dictionary<double, double> TCSfromTC = new Dictionary<double, double>()
		{
			{5, 3}, 
			{10, 5}, 
			{15, 10},
			{20, 10},
			{25, 15},
			{30, 15},
			{35, 20},
			{40, 30},
			{45, 30},
			{50, 40},
			{55, 40},
			{60, 45},
		};


		/// <summary>
		/// E.g. tc = 30 gives 10, where the table lists 15.
		/// </summary>
		public static double SuggestPondSizingDefaulttcs(double tc)
		{
			// should find tc in table but much easier to find a factor
			return tc / 3.0;
		}
	}
}
