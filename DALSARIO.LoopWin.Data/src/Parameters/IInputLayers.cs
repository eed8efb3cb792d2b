/*
 * Extends the common input-layer parameters with NodeInputLayers sets for nodes, fixed-head nodes
 * and hydrants, and one ILayer each for pipes and accessories.
 */
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.Networks.Data;

namespace DALSARIO.LoopWin.Data.Parameters
{
    public interface IInputLayers
        : DALSARIO.MiTS.Common.Data.Parameters.IInputLayers
    {
        NodeInputLayers Node { get; }
        NodeInputLayers FixHead { get; }
        NodeInputLayers Hydrant { get; }
        ILayer Pipe { get; }
        ILayer Accessory { get; }
    }
}
