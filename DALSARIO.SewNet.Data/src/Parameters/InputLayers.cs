/*
 * Builds and persists the drawing layers for input network data: node, node mark, node details,
 * sewer and a selection layer that belongs to CommonLayers. The same layer objects are exposed
 * through IInputLayers, NodeInputLayers and a plain Layer view. Loading handles three stream
 * layouts, and afterwards always passes the loaded layers, together with those of a new default
 * instance, to a shared helper.
 */
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Networks.Data;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace DALSARIO.SewNet.Data.Parameters
{
    public static class IInputLayersExt
    {
        /// <summary>
        /// Yields the five layers in a fixed order with Selection last; being an iterator, it reads
        /// each property only as the sequence is enumerated.
        /// </summary>
        public static IEnumerable<ILayer> GetAllLayers(IInputLayers layers)
        {
            yield return layers.Node;
            yield return layers.NodeMark;
            yield return layers.NodeDetails;
            yield return layers.Sewer;
            yield return layers.Selection;
        }
    }

    public class InputLayers : IInputLayers, IMESSerializable
    {
        /// <summary>
        /// All five yielded layers are Layer instances in this class, so the cast succeeds; it runs
        /// lazily on each enumeration.
        /// </summary>
        public IEnumerable<Layer> Layers => GetAllLayers().Cast<Layer>();

        public Layer Node { get; }

        public Layer NodeMark { get; }

        public Layer NodeDetails { get; }
        public Layer Sewer { get; }

        /// <summary>
        /// Not stored on this class; it always returns whatever CommonLayers currently holds as its
        /// selection layer.
        /// </summary>
        public Layer Selection => CommonLayers.Selection;

        ILayer IInputLayers.NodeMark => NodeMark;
        ILayer IInputLayers.NodeDetails => NodeDetails;
        ILayer IInputLayers.Sewer => Sewer;
        ILayer DALSARIO.MiTS.Common.Data.Parameters.IInputLayers.Selection => Selection;

        ILayer NodeInputLayers.Node => Node;
        ILayer NodeInputLayers.Mark => NodeMark;
        ILayer NodeInputLayers.Details => NodeDetails;

        public InputLayers()
        {
            // Each layer gets its own property sets: Node has line properties only, NodeMark and
            // NodeDetails have text only, and Sewer has both, with arrow size enabled.
            Node = new Layer("Node", Colors.DarkOrchid, true){LineProperties = new LineProperties()};
            NodeMark = new Layer("NodeMark", Colors.DarkOrchid, true){TextProperties = new TextProperties()};
            NodeDetails = new Layer("NodeDetails", Colors.DarkOrchid, true) { TextProperties = new TextProperties() };
            Sewer = new Layer("Sewer", Colors.Purple, true){TextProperties = new TextProperties(), LineProperties = new LineProperties{IsArrowSizeAvailable = true}};
            LayoutSettings = new LayoutSettings();
            CommonLayers = new CommonLayers();
        }
        
        public IEnumerable<ILayer> GetAllLayers()
        {
            return IInputLayersExt.GetAllLayers(this);
        }

        public CommonLayers CommonLayers { get; }
        public LayoutSettings LayoutSettings { get; }

        uint IMESSerializable.Version => 3;

        /// <summary>
        /// Selection is not written separately here; it travels inside CommonLayers, which is
        /// written last.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Node);
            writer.Write(NodeMark);
            writer.Write(NodeDetails);
            writer.Write(Sewer);
            writer.Write(LayoutSettings);
            writer.Write(CommonLayers);
        }

        /// <summary>
        /// The finally block runs after both the current and the legacy path, and also when a read
        /// throws, so the helper call is made even on a partial load.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            try
            {
                if(version < 3)
                {
                    DeserializeVerLessThan3( reader,version);
                    return;
                }
                reader.ReadObject(Node);
                reader.ReadObject(NodeMark);
                reader.ReadObject(NodeDetails);
                reader.ReadObject(Sewer);
                reader.ReadObject(LayoutSettings);
                reader.ReadObject(CommonLayers);

            }
            finally
            {
                SerializationHelper.EnsureProperties(Layers, new InputLayers().Layers);
            }

        }

        /// <summary>
        /// Version 1 and 2 streams stored Selection directly after Sewer, and it is read into the
        /// layer held by CommonLayers. Version 1 ends there, while version 2 adds LayoutSettings.
        /// CommonLayers is never read on this path, so apart from Selection it keeps its defaults.
        /// </summary>
        private void DeserializeVerLessThan3(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(Node);
            reader.ReadObject(NodeMark);
            reader.ReadObject(NodeDetails);
            reader.ReadObject(Sewer);
            reader.ReadObject(Selection);
            if (version == 1) return;
            reader.ReadObject(LayoutSettings);
        }
    }
}
