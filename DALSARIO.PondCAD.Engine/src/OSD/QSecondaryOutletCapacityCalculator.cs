/*
 * Returns Cbcw times B times H to the power 1.5.
 */
using System;

namespace DALSARIO.PondCAD.Engine.OSD
{
	public class QSecondaryOutletCapacityCalculator
	{
		public double getDischarge(double Cbcw, double B, double H)
		{
			return Cbcw * B * Math.Pow(H, 1.5);
		}
	}
	
}
