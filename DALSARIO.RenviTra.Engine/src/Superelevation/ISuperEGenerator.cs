using System.Linq;

namespace DALSARIO.RenviTra.Engine.Superelevation
{
    /// <summary>
    /// Defines contract for a SuperelevationPoint generator
    /// </summary>
    public interface ISuperEGenerator
    {
        /// <summary>
        /// Generate SuperE from a road string
        /// </summary>
        /// <param name="rs"></param>
        /// <returns></returns>
        SuperEOutputs Generate(RoadString rs);
    }
}
