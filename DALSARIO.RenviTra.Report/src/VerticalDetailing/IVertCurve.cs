/*
 * Vertical curve with start and end chainages, entry and exit grades, sag flag, intersection
 * point, K, length, mid-ordinate and elevation lookup.
 */
namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public interface IVertCurve
    {
        double VPC { get; }
        double VPT { get; }
        double InitialGrade { get; }
        double FinalGrade { get; }
        double GetElevationOnCurve(double chainage);
        bool IsSag { get; }
        IVertPoint PVI2 { get; }

        double K { get; }
        double VCL { get; }
        double MidOrdinate { get; }
    }
}
