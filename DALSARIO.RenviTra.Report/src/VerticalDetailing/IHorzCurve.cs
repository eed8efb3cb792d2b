/*
 * Read-only horizontal curve description: tangent and spiral lengths on each side, arc length,
 * radius and turning direction.
 */
namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public interface IHorzCurve
    {
        double IPLengthIn { get; }
        double TangentLengthIn { get; }
        double TangentLengthOut { get; }
        bool IsLeftTurning { get; }
        double SpiralLengthIn { get; }
        double SpiralLengthOut { get; }
        double ArcLength { get; }
        double Radius { get; }
    }
}
