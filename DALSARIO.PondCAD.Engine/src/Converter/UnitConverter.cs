using System;

namespace DALSARIO.PondCAD.Engine.Converter
{
	/// <summary>
	/// Class for unit conversion
	/// </summary>
	public static class UnitConverter
	{
		/// <summary>
		/// Convert to Formula Constant (area in Km2), SI
		/// </summary>
		/// <param name="inHectare"></param>
		/// <returns></returns>
		public static double GetFcValue(bool inHectare)
		{
			// Formula constant chosen by the area unit: 92.5 when working in hectares, 58.5
			// otherwise.
			return inHectare ? 92.5 : 58.5;
		}
		/// <summary>
		/// From hectare to km2
		/// </summary>
		public static double FromHaToKm2(this double value)
		{
			return value * 0.01;
		}
		/// <summary>
		/// From Hectare to square meter
		/// </summary>
		public static double FromHaToM2(this double value)
		{
			// Rounded to 2 decimals with midpoint away from zero, so hectares to square metres
			// does not round-trip exactly through FromM2ToHa.
			return Math.Round(value * 10000, 2, MidpointRounding.AwayFromZero);
		}
		/// <summary>
		/// From Km2 to Hectare
		/// </summary>
		public static double FromKm2ToHa(this double value)
		{
			return value * 100.0;
		}
		/// <summary>
		/// From square meter to Hectare
		/// </summary>
		public static double FromM2ToHa(this double value)
		{
			return value * 0.0001;
		}
		/// <summary>
		/// From square kilometre to square meter
		/// </summary>
		public static double FromKm2ToM2(this double value)
		{
			return value * 1000000.0;
		}
		/// <summary>
		/// From square meter to square kilometer
		/// </summary>
		public static double FromM2ToKm2(this double value)
		{
			return value * 0.000001;
		}
		/// <summary>
		/// From meter to kilometer
		/// </summary>
		public static double FromMToKm(this double value)
		{
			return value * 0.001;
		}
		/// <summary>
		/// From meter to centrimeter
		/// </summary>
		public static double FromMToCM(this double value)
		{
			return value * 100.0;
		}
		/// <summary>
		/// From meter to milimeter
		/// </summary>
		public static double FromMToMM(this double value)
		{
			return value * 1000.0;
		}
		/// <summary>
		/// From milimeter to meter
		/// </summary>
		public static double FromMMToM(this double value)
		{
			return value / 1000.0;
		}
		/// <summary>
		/// From milimeter to meter
		/// </summary>
		public static double FromMMToM(this int value)
		{
			// Divides by 1000.0 so the int input is not cut off by integer division, e.g. 5 gives
			// 0.005.
			return value / 1000.0;
		}
		/// <summary>
		/// From centimeter to meter
		/// </summary>
		public static double FromCMToM(this double value)
		{
			return value / 100.0;
		}
		/// <summary>
		/// From kilometer to meter
		/// </summary>
		public static double FromKmToM(this double value)
		{
			return value * 1000.0;
		}
		/// <summary>
		/// From cubic meter to liter
		/// </summary>
		public static double FromM3ToL(this double value)
		{
			return value * 1000.0;
		}
		/// <summary>
		/// From Liter to cubic meter
		/// </summary>
		public static double FromLToM3(this double value)
		{
			return value * 0.001;
		}
		/// <summary>
		/// From centimeter to inch
		/// </summary>
		public static double FromCMToInch(this double value)
		{
			// 0.3937 is rounded, so centimetres to inches and back is off by about 1 part in
			// 100000.
			return value * 0.3937;
		}
		/// <summary>
		/// From inch to centimeter
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static double FromInchToCM(this double value)
		{
			return value * 2.54;
		}
		/// <summary>
		/// From inch to milimeter
		/// </summary>
		public static double FromInchToMM(this double value)
		{
			return value * 25.4;
		}
		/// <summary>
		/// From inch to point
		/// </summary>
		public static double FromInchToPoint(this double value)
		{
			return value * 72.0;
		}
	}
}
