/*
 * Pairs a 2D line with an optional flag; the flag stays null when the single-argument constructor
 * is used.
 */
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms
{
	public class ConnectedLine
	{
		public LineD Line { get; private set; }

		public bool? IsConnectedByStartPoint { get; private set; }

		public ConnectedLine(LineD line)
		{
			Line = line;
		}

		public ConnectedLine(LineD line, bool fromStart)
			: this(line)
		{
			IsConnectedByStartPoint = fromStart;
		}
	}
}
