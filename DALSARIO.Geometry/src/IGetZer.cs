/*
 * Implementers return a z value for a given point.
 */
namespace DALSARIO.Geometry
{
    public interface IGetZer
    {
        double GetZ(PointD pt);
    }
}
