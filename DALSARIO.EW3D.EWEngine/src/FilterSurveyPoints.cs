/*
 * Maps each polygon's index to the first survey point found inside it; a polygon that contains no
 * point gets no entry.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine
{
	static internal class FilterSurveyPoints
	{
		public static Dictionary<int, List<Point3D>> Grouped(List<Point3D> point3Ds, List<PolygonD> polies)
		{
			var groups = new Dictionary<int, List<Point3D>>();
			for (var index = 0; index < polies.Count; index++)
			{
				var poly = polies[index];
				foreach (var point3D in point3Ds)
				{
					//If 1 point satisfy
					if (poly.Contains((PointD)point3D))
					{
						if (!groups.ContainsKey(index))
						{
							groups[index] = new List<Point3D>();
						}

						groups[index].Add(point3D);
						// Stopping at the first hit means each list holds exactly one point.
						break;
					}
				}
			}

			return groups;
		}
	}
}
