/*
 * Design-parameter contract over manholes and sewers that adds a drop-manhole flag.
 */
using DALSARIO.NodeBranchCompute.DesignParameters;

namespace DALSARIO.SewNet.SewNetEngine.DesignParameters
{
    [System.Obsolete]
    public interface ISewnetDesignParameter : IDesignParameter<ManHole, Sewer>
    {
        bool ApplyDropManHole { get; }
    }
}
