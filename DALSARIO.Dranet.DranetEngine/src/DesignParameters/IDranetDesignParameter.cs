using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.NodeBranchCompute.DesignParameters;

namespace DALSARIO.Dranet.DranetEngine.DesignParameters
{
    /// <summary>
    /// Design parameters that a drain network design iterates on (sizes, gradients or both).
    /// </summary>
    public interface IDranetDesignParameter : IDesignParameter<Sump, Drain>
    {
    }
}
