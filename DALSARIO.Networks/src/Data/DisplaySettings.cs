/*
 * Observable, serializable holder for how edges, nodes and node shapes are drawn. The defaults are
 * centre line, inner profile and circle. Serialize writes the three values in a fixed order, and
 * Deserialize reads them back in that same order.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Networks.Data
{
    public class DisplaySettings : ObservableObject, IDisplaySettings, IMESSerializable
    {
        public DisplaySettings()
        {
            EdgeDisplay = EdgeDisplay.CenterLine;
            NodeDisplay = NodeDisplay.InnerProfile;
            NodeShapeDisplay = NodeShapeDisplay.Circle;
        }

        public EdgeDisplay EdgeDisplay {
            get => Get<EdgeDisplay>();
            set => Set(value);
        }

        public NodeDisplay NodeDisplay {
            get => Get<NodeDisplay>();
            set => Set(value);
        }
        public NodeShapeDisplay NodeShapeDisplay {
            get => Get<NodeShapeDisplay>();
            set => Set(value);
        }

        /// <summary>
        /// Version 2 data carries all three values. Deserialize receives the stored version so it
        /// can also read the shorter version 1 layout.
        /// </summary>
        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(EdgeDisplay);
            writer.Write(NodeDisplay);
            writer.Write(NodeShapeDisplay);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            EdgeDisplay = reader.ReadEnum<EdgeDisplay>();
            NodeDisplay = reader.ReadEnum<NodeDisplay>();

            // Version 1 data holds only the edge and node display, so reading stops here.
            // NodeShapeDisplay then keeps the value it had before reading, which is Circle for a
            // newly constructed instance.
            if(version == 1)
                return;

            NodeShapeDisplay = reader.ReadEnum<NodeShapeDisplay>();
        }
    }
}
