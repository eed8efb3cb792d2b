/*
 * Stores two tables keyed by a duration, each entry splitting a total into TimeIntervalCount
 * fractions, and returns the entry for a key or for the nearest key. The two tables agree on every
 * key except 180 and 360. The nearest-key lookup passes the keys to InBetween in dictionary order,
 * and InBetween expects them ascending; they are inserted in ascending order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.PondCAD.Engine.Converter;

namespace DALSARIO.PondCAD.Engine.Misc
{
	public static class RainfallFractionTable
	{
		/// <summary>
		/// In every entry TimeIntervalCount equals the length of Fractions, and the key divided by
		/// the count gives the interval length: 5 for keys up to 60, then 15, 30 and 60.
		/// </summary>
		public sealed class RainfallFraction
		{
			public Int32 TimeIntervalCount { get; internal set; }
			public Double[] Fractions { get; internal set; }
		}

		public enum TableType
		{
			Type1, Type2
		}
		

		static Dictionary<double, RainfallFraction> table = new Dictionary<double, RainfallFraction>()
		{
			{5, new RainfallFraction(){TimeIntervalCount = 1, Fractions  = new double[] {1.000}}},
			{10, new RainfallFraction(){TimeIntervalCount = 2, Fractions  = new double[] {.570, .430}}},
			{15, new RainfallFraction(){TimeIntervalCount = 3, Fractions  = new double[] {.320,.500, .180}}},
			{30, new RainfallFraction(){TimeIntervalCount = 6, Fractions  = new double[] {.160,.250, .330,.090,.110,.060}}},
			{45, new RainfallFraction(){TimeIntervalCount = 9, Fractions  = new double[] {.047,.125,.194,.254,.151,.091,.066,.042,.030}}},
			{60, new RainfallFraction(){TimeIntervalCount = 12, Fractions  = new double[]{.039,.070,.168,.120,.232,.101,.089,.057,.048,.031,.028,.017}}},
			{120, new RainfallFraction(){TimeIntervalCount = 8, Fractions  = new double[]{0.03,0.119,0.31,0.208,0.09,0.119,0.094,0.03}}},
			{180, new RainfallFraction(){TimeIntervalCount = 6, Fractions  = new double[]{0.06,0.220,0.34,0.220,0.120,0.040}}},
			{360, new RainfallFraction(){TimeIntervalCount = 6, Fractions  = new double[] {0.32,0.41,0.11,0.08,0.05,0.03}}},
		};

		

		static Dictionary<double, RainfallFraction> table2 = new Dictionary<double, RainfallFraction>()
		{
			{5, new RainfallFraction(){TimeIntervalCount = 1, Fractions  = new double[] {1.000}}},
			{10, new RainfallFraction(){TimeIntervalCount = 2, Fractions  = new double[] {.570, .430}}},
			{15, new RainfallFraction(){TimeIntervalCount = 3, Fractions  = new double[] {.320,.500, .180}}},
			{30, new RainfallFraction(){TimeIntervalCount = 6, Fractions  = new double[] {.160,.250, .330,.090,.110,.060}}},
			{45, new RainfallFraction(){TimeIntervalCount = 9, Fractions  = new double[] {.047,.125,.194,.254,.151,.091,.066,.042,.030}}},
			{60, new RainfallFraction(){TimeIntervalCount = 12, Fractions  = new double[]{.039,.070,.168,.120,.232,.101,.089,.057,.048,.031,.028,.017}}},
			{120, new RainfallFraction(){TimeIntervalCount = 8, Fractions  = new double[]{0.03,0.119,0.31,0.208,0.09,0.119,0.094,0.03}}},
			{180, new RainfallFraction(){TimeIntervalCount = 6, Fractions  = new double[]{0.19,0.230,0.19,0.16,0.13,0.10}}},
			{360, new RainfallFraction(){TimeIntervalCount = 6, Fractions  = new double[] {0.29,0.20,0.16,0.12,0.14,0.09}}},
		};

		public static IDictionary<double, RainfallFraction> GetTable(TableType type)
		{
			// Any value other than Type1 selects the second table.
			return type == TableType.Type1 ? table : table2;
		}
		public static RainfallFraction GetValue(TableType type, double key, out double realkey)
		{
			// Starts as the requested key and is overwritten only when no exact key exists, so the
			// caller learns which duration was actually used.
			realkey = key;
			if (type == TableType.Type1)
			{
				if (table.ContainsKey(key))
				{
					return table[key];
				}
				double smaller, larger;
				// InBetween returns the first key above the request and the key before it, so a
				// request above 360 gets 180 and 360, and one below 5 gets 5 and 10.
				table.Keys.ToArray().InBetween(key, out smaller, out larger);
				// Only a strictly closer smaller key wins, so ties go to the larger key. For 20,
				// key 15 (distance 5) beats 30 (distance 10); for 22.5 both are 7.5 away and 30 is
				// returned.
				if ((Math.Abs(smaller - key)) < (Math.Abs(larger - key)))
				{
					realkey = smaller;
					return table[smaller];
				}
				realkey = larger;
				return table[larger];
			}
			else if (type == TableType.Type2)
			{
				if (table2.ContainsKey(key))
				{
					return table2[key];
				}
				double smaller, larger;
				table2.Keys.ToArray().InBetween(key, out smaller, out larger);
				if ((Math.Abs(smaller - key)) < (Math.Abs(larger - key)))
				{
					realkey = smaller;
					return table2[smaller];
				}
				realkey = larger;
				return table2[larger];
			}
			// Reached only for a TableType value cast from a number outside both members.
			return null;
		}
		/// <summary>
		/// Makes the same nearest-key choice as the overload above, without reporting which key was
		/// used.
		/// </summary>
		public static RainfallFraction GetValue(TableType type, double key)
		{
			if (type == TableType.Type1)
			{
				if (table.ContainsKey(key))
				{
					return table[key];
				}
				double smaller, larger;
				table.Keys.ToArray().InBetween(key, out smaller, out larger);
				if ((Math.Abs(smaller - key)) < (Math.Abs(larger - key)))
				{
					return table[smaller];
				}
				return table[larger];
			}
			else if (type == TableType.Type2)
			{
				if (table2.ContainsKey(key))
				{
					return table2[key];
				}
				double smaller, larger;
				table2.Keys.ToArray().InBetween(key, out smaller, out larger);
				if ((Math.Abs(smaller - key)) < (Math.Abs(larger - key)))
				{
					return table2[smaller];
				}
				return table2[larger];
			}
			return null;
		}
	}
}
