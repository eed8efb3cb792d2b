/*
 * Treats the pond as a box of the given width and length with the mean of dStart and dEnd as its
 * depth, so depths 1 and 2, width 3 and length 10 give 45. GetDepthOfWater divides a volume by
 * width × length.
 */
namespace DALSARIO.PondCAD.Engine.OSD
{
	public sealed class UDrainPondVolume : IPondVolumeCalculator
	{
		readonly double _dStart;
		readonly double _dEnd;
		readonly double _width;
		readonly double _length;

		public UDrainPondVolume(double dStart, double dEnd, double width, double length)
		{
			this._dStart = dStart;
			this._dEnd = dEnd;
			this._width = width;
			this._length = length;
		}

		public double GetVolume()
		{
			return (_dStart + _dEnd) / 2.0 * _width * _length;
		}

		public double GetDepthOfWater(double requiredSsr)
		{
			return requiredSsr / (_width * _length);
		}

		public double[] Inputs
		{
			get
			{
				return new double[] { this._dStart, this._dEnd, this._width, this._length };
			}
		}
	}
}
