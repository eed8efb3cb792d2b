// Stand-in for devDept Eyeshot's points (devDept.Geometry.Point2D, Point3D) and index triangle
// (devDept.Geometry.IndexTriangle): the members that the callers use.
namespace devDept.Geometry
{
    public partial class Point2D
    {
        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }

    public partial class Point3D
    {
        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }
    }

    /// <summary>
    /// A triangle given by three indices into a vertex array.
    /// </summary>
    public class IndexTriangle
    {
        public IndexTriangle(int v1, int v2, int v3)
        {
            V1 = v1;
            V2 = v2;
            V3 = v3;
        }

        public int V1 { get; set; }

        public int V2 { get; set; }

        public int V3 { get; set; }
    }
}
