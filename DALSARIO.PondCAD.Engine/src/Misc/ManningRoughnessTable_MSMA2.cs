/*
 * Holds the same five names and values as HortonRoughnessTable but in its own dictionary, so
 * editing one table leaves the other unchanged.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.Misc
{
    public static class ManningRoughnessTable_MSMA2
    {
    	static Dictionary<string, double> table = new Dictionary<string, double>()
        {
            {"Paved", 0.015},
            {"Bare Soil", 0.0275},
            {"Poorly Grassed", 0.035},
			{"Average Grassed", 0.045},
			{"Densely Grassed", 0.06},
        };

		public static IDictionary<string,double> GetTable()
    	{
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
    		// A name missing from the table, including one that differs only in case, gives 0.
    		return 0;
    	}
    }
}
