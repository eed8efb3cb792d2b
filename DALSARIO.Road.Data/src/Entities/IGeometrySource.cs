/*
 * Geometry that gives a point at a chainage and exposes lengths before and after, together with
 * SetLengthBeforeAfter.
 */
using DALSARIO.Geometry;

namespace DALSARIO.Road.Data.Entities
{
	public interface IGeometrySource
	{
		PointD PointAt(double chainage);
		double LengthBefore { get; }
		double LengthAfter { get; }
		void SetLengthBeforeAfter();
	}
}
