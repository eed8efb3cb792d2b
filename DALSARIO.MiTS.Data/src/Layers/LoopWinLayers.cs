/*
 * Adapts a LoopWin input layer set to the MiTS common interface. Node, FixHead and Hydrant are
 * each groups of three layers, so they are rebuilt through the private NodeLayersWrapper, while
 * Pipe and Accessory are wrapped directly. Every wrapper receives the "L" argument, and Selection
 * comes from the shared CommonLayers.
 */
using System.Collections.Generic;
using DALSARIO.LoopWin.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Networks.Data;

namespace DALSARIO.MiTS.Data.Layers
{
    public class LoopWinLayers : LoopWin.Data.Parameters.IInputLayers, DALSARIO.MiTS.Common.Data.Parameters.IInputLayers
    {
        /// <summary>
        /// Called by class name so it does not resolve to this instance method and recurse.
        /// </summary>
        public IEnumerable<ILayer> GetAllLayers() => LoopWin.Data.Parameters.IInputLayersExt.GetAllLayers(this);

        public CommonLayers CommonLayers { get; }
        public LoopWinLayers(LoopWin.Data.Parameters.InputLayers source, DALSARIO.MiTS.Common.Data.Parameters.CommonLayers common)
        {
            CommonLayers = common;
            Node = new NodeLayersWrapper(source.Node, "L");
            FixHead = new NodeLayersWrapper(source.FixHead, "L");
            Hydrant = new NodeLayersWrapper(source.Hydrant, "L");
            Pipe = new ModuleLayer(source.Pipe, "L");
            Accessory = new ModuleLayer(source.Accessory, "L");
        }

        public NodeInputLayers Node { get; }
        public NodeInputLayers FixHead { get; }
        public NodeInputLayers Hydrant { get; }
        public ILayer Pipe { get; }
        public ILayer Accessory { get; }
        public ILayer Selection => CommonLayers.Selection;

        /// <summary>
        /// Copies a NodeLayers group into a NodeInputLayers by wrapping its Node, Mark and Details
        /// layers with the prefix it is given.
        /// </summary>
        private class NodeLayersWrapper : NodeInputLayers
        {
            public NodeLayersWrapper(NodeLayers source, string prefix)
            {
                Node = new ModuleLayer(source.Node, prefix);
                Mark = new ModuleLayer(source.Mark, prefix);
                Details = new ModuleLayer(source.Details, prefix);
            }

            public ILayer Details { get; }
            public ILayer Mark { get; }
            public ILayer Node { get; }
        }
    }
}
