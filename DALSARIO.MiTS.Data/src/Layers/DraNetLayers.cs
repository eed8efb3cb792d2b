/*
 * Adapts a DraNet input layer set to the wider MiTS layer interfaces. The constructor wraps each
 * source layer in a new ModuleLayer with the same "D" argument and keeps the shared CommonLayers.
 * The Selection layer is not stored here; it is read from CommonLayers on each access.
 */
using System.Collections.Generic;
using DALSARIO.DraNet.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.MiTS.Data.Layers
{
    public class DraNetLayers : DraNet.Data.Parameters.IInputLayers, DALSARIO.MiTS.Common.Data.Parameters.IInputLayers
    {
        public DraNetLayers(DraNet.Data.Parameters.InputLayers source, DALSARIO.MiTS.Common.Data.Parameters.CommonLayers common)
        {
            CommonLayers = common;

            NodeMark = new ModuleLayer(source.NodeMark, "D");
            NodeDetails = new ModuleLayer(source.NodeDetails, "D");
            Node = new ModuleLayer(source.Node, "D");

            Mark = new ModuleLayer(source.NodeMark, "D");
            Details = new ModuleLayer(source.NodeDetails, "D");
            Drain = new ModuleLayer(source.Drain, "D");
            Catchment = new ModuleLayer(source.Catchment, "D");
        }

        /// <summary>
        /// Calls the DraNet extension method by its class name, because written as
        /// this.GetAllLayers() it would bind to this instance method and recurse.
        /// </summary>
        public IEnumerable<ILayer> GetAllLayers() => DraNet.Data.Parameters.IInputLayersExt.GetAllLayers(this);

        public CommonLayers CommonLayers { get; }

        public ILayer NodeMark { get; }
        public ILayer NodeDetails { get; }
        public ILayer Node { get; }

        public ILayer Mark { get; }
        public ILayer Details { get; }
        public ILayer Drain { get; }
        public ILayer Catchment { get; }

        public ILayer Selection => CommonLayers.Selection;
    }
}
