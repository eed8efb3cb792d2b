/*
 * Defines the drawing layers used for network input and how they are built, enumerated and stored.
 * There are three node groups (plain node, fix head, hydrant), each with node, mark and details
 * layers, plus pipe, accessory and a selection layer taken from CommonLayers. IInputLayersExt
 * lists these layers in a fixed order and picks a node's group. InputLayers builds the defaults in
 * its constructor and writes them in the version 3 layout. It can read older layouts, and after
 * any read it passes the loaded layers with a fresh default set to
 * SerializationHelper.EnsureProperties.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Networks.Data;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace DALSARIO.LoopWin.Data.Parameters
{
    public static class IInputLayersExt
    {
        /// <summary>
        /// Yields twelve layers in a fixed order: node, mark and details for each node group, then
        /// pipe, accessory and selection. Callers that pair two such lists rely on this order
        /// staying the same.
        /// </summary>
        public static IEnumerable<ILayer> GetAllLayers(IInputLayers layers)
        {
            yield return layers.Node.Node;
            yield return layers.Node.Mark;
            yield return layers.Node.Details;
            yield return layers.FixHead.Node;
            yield return layers.FixHead.Mark;
            yield return layers.FixHead.Details;
            yield return layers.Hydrant.Node;
            yield return layers.Hydrant.Mark;
            yield return layers.Hydrant.Details;
            yield return layers.Pipe;
            yield return layers.Accessory;
            yield return layers.Selection;
        }

        /// <summary>
        /// Fix head is tested before hydrant, so a node flagged as both gets the FixHead layers.
        /// </summary>
        public static NodeInputLayers GetNodeLayers(this IInputLayers layers, Entities.INode n)
        {
            if (n.IsFixHead) return layers.FixHead;
            if (n.IsHydrant) return layers.Hydrant;
            return layers.Node;
        }
    }

    /// <summary>
    /// Groups the three layers drawn for one node category, exposing them as concrete Layer objects
    /// and as ILayer through the interface.
    /// </summary>
    public class NodeLayers : IMESSerializable, NodeInputLayers
    {
        public Layer Node { get; }
        ILayer NodeInputLayers.Node => Node;

        public Layer Mark { get; }
        ILayer NodeInputLayers.Mark => Mark;

        public Layer Details { get; }
        ILayer NodeInputLayers.Details => Details;

        public NodeLayers(Layer node, Layer mark, Layer details)
        {
            Node = node;
            Mark = mark;
            Details = details;
        }

        uint IMESSerializable.Version => 1;

        /// <summary>
        /// Writes Node, Mark and Details in this order, and Deserialize reads them back in the same
        /// order, so the two methods must change together.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Node);
            writer.Write(Mark);
            writer.Write(Details);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(Node);
            reader.ReadObject(Mark);
            reader.ReadObject(Details);
        }
    }

    public class InputLayers : ObservableObject, IMESSerializable, IInputLayers
    {
        /// <summary>
        /// The cast succeeds because every layer listed for an InputLayers is a Layer, including
        /// Selection, which comes from CommonLayers.
        /// </summary>
        public IEnumerable<Layer> Layers => this.GetAllLayers().Cast<Layer>();

        public LayoutSettings LayoutSettings { get; }

        public InputLayers()
        {
            // Each node group uses one colour for all three of its layers, with mark text at
            // height 2000 and details text at 1000. Only the names and colours differ between the
            // groups.
            Node = new NodeLayers(
                node: new Layer("Node", Colors.LightSteelBlue, true),
                mark: new Layer("Node Mark", Colors.LightSteelBlue, true) { TextProperties = new TextProperties { Height = 2000 } },
                details: new Layer("Node Details", Colors.LightSteelBlue, true) { TextProperties = new TextProperties { Height = 1000 } });

            FixHead = new NodeLayers(
                node: new Layer("FixHead", Colors.MediumBlue, true),
                mark: new Layer("FixHead Mark", Colors.MediumBlue, true) { TextProperties = new TextProperties { Height = 2000 } },
                details: new Layer("FixHead Details", Colors.MediumBlue, true) { TextProperties = new TextProperties { Height = 1000 } });

            Hydrant = new NodeLayers(
                node: new Layer("Hydrant", Colors.LimeGreen, true),
                mark: new Layer("Hydrant Mark", Colors.LimeGreen, true) { TextProperties = new TextProperties { Height = 2000 } },
                details: new Layer("Hydrant Details", Colors.LimeGreen, true) { TextProperties = new TextProperties { Height = 1000 } });

            // Pipe is the only layer here whose line properties enable the arrow size setting.
            Pipe = new Layer("Pipe", Colors.BlueViolet, true)
            {
                TextProperties = new TextProperties { Height = 1000 },
                LineProperties = new LineProperties() { IsArrowSizeAvailable = true }
            };

            Accessory = new Layer("Accessories", Colors.Magenta, true);

            LayoutSettings = new LayoutSettings();
            // Selection is not created here but read through CommonLayers, so it exists only once
            // this line has run.
            CommonLayers = new CommonLayers();
        }

        public IEnumerable<ILayer> GetAllLayers() => IInputLayersExt.GetAllLayers(this);

        public NodeLayers Node { get; }

        public NodeLayers FixHead { get; }

        public NodeLayers Hydrant { get; }

        public Layer Pipe { get; }

        public Layer Accessory { get; }

        public Layer Selection => CommonLayers.Selection;
        public CommonLayers CommonLayers { get; }
        NodeInputLayers IInputLayers.Node => Node;
        NodeInputLayers IInputLayers.FixHead => FixHead;
        NodeInputLayers IInputLayers.Hydrant => Hydrant;
        ILayer IInputLayers.Pipe => Pipe;
        ILayer IInputLayers.Accessory => Accessory;
        ILayer DALSARIO.MiTS.Common.Data.Parameters.IInputLayers.Selection => Selection;

        /// <summary>
        /// Version 3 writes the whole CommonLayers object where earlier versions stored only the
        /// Selection layer.
        /// </summary>
        uint IMESSerializable.Version => 3;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Node);
            writer.Write(FixHead);
            writer.Write(Hydrant);
            writer.Write(Pipe);
            writer.Write(Accessory);
            writer.Write(LayoutSettings);
            writer.Write(CommonLayers);
        }

        /// <summary>
        /// Versions 1 and 2 stored Selection right after Accessory, and version 1 ended there. For
        /// example, version 2 data is read as the five groups, then Selection, then LayoutSettings.
        /// </summary>
        private void DeserializeVerLessThan3(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(Node);
            reader.ReadObject(FixHead);
            reader.ReadObject(Hydrant);
            reader.ReadObject(Pipe);
            reader.ReadObject(Accessory);
            reader.ReadObject(Selection);

            if (version == 1) return;
            reader.ReadObject(LayoutSettings);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            try
            {
                // Versions 1 and 2 go to the legacy reader, while version 3 and above use the
                // current order, which mirrors Serialize.
                if (version < 3) DeserializeVerLessThan3(reader, version);
                else
                {
                    reader.ReadObject(Node);
                    reader.ReadObject(FixHead);
                    reader.ReadObject(Hydrant);
                    reader.ReadObject(Pipe);
                    reader.ReadObject(Accessory);
                    reader.ReadObject(LayoutSettings);
                    reader.ReadObject(CommonLayers);
                }
            }
            finally
            {
                // This runs in a finally block, so it also runs when reading throws. Both lists
                // come from GetAllLayers, so the loaded and default layers line up position by
                // position.
                SerializationHelper.EnsureProperties(Layers, new InputLayers().Layers);
            }

        }
    }
}
