/*
 * Drawing settings for the vertical profile: scales, decimal format string, break and grid
 * intervals, background color, and a datum computed per road.
 */
using System.Drawing;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public interface IVertDetailingSettings
    {
        double HorizontalScale { get; }
        double VerticalScale { get; }
        string Decimals { get; }

        double BreakInterval { get; }

        double XInterval { get; }
        double YInterval { get; }
        Color BackgroundColor { get; }

        double GetDatum(IRoadString road);
    }
}
