/*
 * Converts contour data between two-point 3D segments and polylines that carry one elevation.
 * Going to polylines, each segment becomes its own two-point polyline at its first point's height.
 * Going back, each polyline segment becomes a segment at the polyline level.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.EW3D.EWEngine.Contours;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.Convertor
{
	public static class ContourLineConvertor
	{
		public static List<ContourLines> Convert(List<ContLine> contLines)
		{
			return contLines.Select(cLine => Convert(cLine)).ToList();
		}
		/// <summary>
		/// The level comes from Point1 alone, so Point2's Z is dropped even if it differs.
		/// </summary>
		public static ContourLines Convert(ContLine contLine)
		{
			return new ContourLines(contLine.Point1.Z,
				new List<PointD>() { (PointD)contLine.Point1, (PointD)contLine.Point2 });
		}
		/// <summary>
		/// One segment per polyline segment, at the polyline's level.
		/// </summary>
		public static List<ContLine> Convert(ContourLines contourLines)
		{
			var ret = new List<ContLine>();
			var lines = contourLines.Lines;
			for (var i = 0; i < lines.Count; i++)
			{
				// Both ends get the polyline's ZLevel, whatever heights the 2D points carried.
				var newContourLine = new ContLine
				{
					Point1 = new Point3D(lines[i].StartPoint, contourLines.ZLevel),
					Point2 = new Point3D(lines[i].EndPoint, contourLines.ZLevel)
				};
				ret.Add(newContourLine);
			}

			return ret;
		}
	}
}
