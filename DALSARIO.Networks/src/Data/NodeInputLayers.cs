/*
 * Three layers for node input: node, mark and details.
 */
using DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.Networks.Data
{
    public interface NodeInputLayers
    {
        ILayer Node { get; }
        ILayer Mark { get; }
        ILayer Details { get; }
    }
}
