/*
 * A serializable line with from and to points and the curves in and out at its ends, generic over
 * point, line and curve types.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities
{
	public interface ILine<P, L, C> : IMESSerializable
	{
		C CurveIn { get; set; }
		C CurveOut { get; set; }

		P FromPoint { get; set; }
		P ToPoint { get; set; }
	}
}
