/*
 * Interfaces for kerb and drain cross-section settings. They expose which kerb and drain types
 * apply, whether the kerb is on, and the kerb's width.
 */
namespace DALSARIO.Parameters.Road
{
    public interface IKerbDrainCrossSectionLayers
    {
        Kerb.KerbType KerbType { get; }
        bool KerbOn { get; }

        Drain.DrainType DrainType { get; }
    }
}

namespace DALSARIO.Parameters.Road.Kerb
{
    public interface IKerbDimension
    {
        double GetWidth();
    }

    public enum KerbType { TypeA = 0, TypeB }
}
