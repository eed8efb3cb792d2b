/*
 * A serializable curve with a line in and a line out, generic over point, line and curve types.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities
{
	public interface ICurve<P, L, C> : IMESSerializable
	{
		L LineIn { get; set; }
		L LineOut { get; set; }
	}
}
