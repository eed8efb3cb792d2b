using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.Contours
{
    /// <summary>
    /// One contour segment cut from a mesh triangle: its two end points and the colour (band index)
    /// of the level it belongs to.
    /// </summary>
    public class ContLine
    {
        public ContLine()
        {
        }

        public ContLine(Point3D point1, Point3D point2, int color)
        {
            Point1 = point1;
            Point2 = point2;
            Color = color;
        }

        public Point3D Point1 { get; set; }

        public Point3D Point2 { get; set; }

        public int Color { get; set; }
    }
}
