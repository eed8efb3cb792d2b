/*
 * Declares sewer input layers, adding node mark, node detail and sewer layers to the node and
 * general input layer contracts it inherits.
 */
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.SewNet.Data.Parameters.Detailing;

namespace DALSARIO.SewNet.Data.Parameters
{
    public interface IInputLayers : Networks.Data.NodeInputLayers, MiTS.Common.Data.Parameters.IInputLayers
    {
        ILayer NodeMark { get; }
        ILayer NodeDetails { get; }
        /// <summary>
        /// Get sewer layer
        /// </summary>
        ILayer Sewer { get; }
    }
}
