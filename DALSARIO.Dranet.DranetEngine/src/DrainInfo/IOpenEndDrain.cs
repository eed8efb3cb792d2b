/*
 * Exposes four read-only doubles for open-ended drains: MinH, H1, H2 and W1.
 */
namespace DALSARIO.Dranet.DranetEngine.DrainInfo
{
    public interface IOpenEndDrain
    {
        double MinH { get; }
        double H1 { get; }
        double H2 { get; }
        double W1 { get; }
    }
}
