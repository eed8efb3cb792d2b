/*
 * A geometry source that can also give a point at a chainage and an offset.
 */
namespace DALSARIO.Road.Data.Entities
{
	public interface IOffsetGeometrySource : IGeometrySource
	{
        DALSARIO.Geometry.PointD PointAt(double chainage, double offset);
    }
}
