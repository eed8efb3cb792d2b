/*
 * Declares a single method that turns a chainage value into text.
 */
namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public interface IChainageFormatter
    {
        string Format(double chainage);
    }
}
