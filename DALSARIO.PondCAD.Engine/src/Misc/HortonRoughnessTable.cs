/*
 * Maps five fixed surface names to roughness values; GetValue needs the exact name, case included,
 * and returns 0 for any name not in the table.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.Misc
{
	public static class HortonRoughnessTable
	{
		static Dictionary<string, double> table = new Dictionary<string, double>()
		{
			{"Paved", 0.015},
			{"Bare Soil", 0.0275},
			{"Poorly Grassed", 0.035},
			{"Average Grassed", 0.045},
			{"Densely Grassed", 0.06},
		};

		public static IDictionary<string, double> GetTable()
		{
			// Returns the shared dictionary itself, so edits made through it change later lookups.
			return table;
		}
		public static string[] GetNames()
		{
			return table.Keys.ToArray();
		}
		public static double GetValue(string key)
		{
			if(table.ContainsKey(key))
			{
				return table[key];
			}
			return 0;
		}
	}
}
