/*
 * Turns a numeric chainage into its display label text.
 */
namespace DALSARIO.Road.Engine.ChainageFormatters
{
    public interface IChainageFormatter
    {
        string Format(double chainage);
    }
}
