/*
 * Wraps one PointD in a reference type with a settable property.
 */
using DALSARIO.Geometry;
namespace DALSARIO.Geometry
{
    public class PointContainer
    {
        public PointD Value { get; set; }
    }
}
