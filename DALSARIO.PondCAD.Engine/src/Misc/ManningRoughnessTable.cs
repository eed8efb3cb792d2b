/*
 * Maps eleven surface names to roughness values from 0.010 to 0.400, looked up by exact,
 * case-sensitive name.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.Misc
{
	public static class ManningRoughnessTable
    {
		public static IDictionary<string, double> GetTable()
    	{
    		// Returns the live shared dictionary rather than a copy, so changes made through it
    		// reach every later GetNames and GetValue call.
    		return table;
    	}
    	static Dictionary<string, double> table = new Dictionary<string, double>()
        {
            {"Concerete/Asphalt", 0.011},
            {"Bare Sand", 0.010},
            {"Bare Clay-Loam (eroded)", 0.020},
            {"Gravelled Surface", 0.020},
            {"Packed Clay", 0.030},
            {"Short Grass", 0.150},
            {"Light Turf", 0.200},
            {"Lawns", 0.250},
            {"Dense Turf", 0.350},
            {"Pasture", 0.350},
            {"Dense Shrubbery and Forest Litter", 0.400},
        };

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
    		// Unknown names give 0 rather than an exception.
    		return 0;
    	}
    }
}
