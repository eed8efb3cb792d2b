/*
 * Immutable pairing of a chainage with the 3D point found there, both set once by the constructor.
 */
namespace DALSARIO.RenviTra.Engine;

using DALSARIO.Geometry;

public class GeometryItem
{
    public double Chainage { get; }

    public Point3D Point { get; }

    public GeometryItem(double chainage, Point3D point)
    {
        this.Chainage = chainage;
        this.Point = point;
    }
}
