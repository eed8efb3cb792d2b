/*
 * Read-only horizontal straight element exposing only its length.
 */
namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public interface IHorzLine
    {
        double Length { get; }
    }
}
