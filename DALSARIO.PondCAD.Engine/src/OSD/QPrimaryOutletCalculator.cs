/*
 * Returns Cd times area times the square root of 19.62 times ho.
 */
using System;

namespace DALSARIO.PondCAD.Engine.OSD
{
	public class QPrimaryOutletCalculator
	{
		public double getQPrimaryOutlet(double Cd, double area, double ho)
		{
			return Cd * area * Math.Pow(19.62 * ho, 0.5);
		}
	}
}
