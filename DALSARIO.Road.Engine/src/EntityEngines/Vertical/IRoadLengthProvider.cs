/*
 * Exposes a road's total length and whether it is closed.
 */
namespace DALSARIO.Road.Engine.EntityEngines.Vertical
{
    public interface IRoadLengthProvider
    {
        double TotalLength { get; }

        bool IsClosed { get; }
    }
}
