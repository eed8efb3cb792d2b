/*
 * Marked vertical point at a chainage and elevation, convertible to a point.
 */
using DALSARIO.Geometry;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public interface IVertPoint
    {
        string Mark { get; }

        double Chainage { get; }
        double Elevation { get; }
        PointD ToPointD();
    }
}
