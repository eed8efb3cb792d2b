/*
 * Presents a sewer network's four input layers through both the sewer and the shared input-layer
 * interfaces, plus the node-layer interface. Each layer is wrapped with the prefix S so that its
 * name shows which module it belongs to. Selection is taken unwrapped from the shared
 * CommonLayers.
 */
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Networks.Data;
using DALSARIO.SewNet.Data.Parameters;
using System.Collections.Generic;

namespace DALSARIO.MiTS.Data.Layers
{
    public class SewNetLayers : DALSARIO.SewNet.Data.Parameters.IInputLayers, NodeInputLayers, DALSARIO.MiTS.Common.Data.Parameters.IInputLayers
    {
        public CommonLayers CommonLayers { get; }

        public SewNetLayers(DALSARIO.SewNet.Data.Parameters.InputLayers source, CommonLayers common)
        {
            CommonLayers = common;
            Node = new ModuleLayer(source.Node, "S");
            NodeMark = new ModuleLayer(source.NodeMark, "S");
            NodeDetails = new ModuleLayer(source.NodeDetails, "S");
            Sewer = new ModuleLayer(source.Sewer, "S");
        }

        public IEnumerable<ILayer> GetAllLayers()
        {
            // Collection is delegated to the extension helper, with this instance passed in.
            return IInputLayersExt.GetAllLayers(this);
        }

        public ILayer Node { get; }
        public ILayer NodeMark { get; }
        public ILayer NodeDetails { get; }
        public ILayer Sewer { get; }

        public ILayer Selection => CommonLayers.Selection;

        /// <summary>
        /// The node interface's Mark and Details map onto the prefixed NodeMark and NodeDetails
        /// wrappers.
        /// </summary>
        ILayer NodeInputLayers.Mark => NodeMark;

        ILayer NodeInputLayers.Details => NodeDetails;
    }
}
