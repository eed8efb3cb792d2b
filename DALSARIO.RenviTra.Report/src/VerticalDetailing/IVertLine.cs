/*
 * Straight vertical grade between two vertical points, with length, grade and conversion to a
 * line.
 */
using DALSARIO.Geometry;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public interface IVertLine
    {
        double Length { get; }
        double Grade { get; }
        LineD ToLineD();
        IVertPoint FirstPoint { get; }
        IVertPoint SecondPoint { get; }
    }
}
