/*
 * Holds the layer sets and clearance values used when checking clashes between the drain ("D"),
 * pipe ("L") and sewer ("S") networks, plus the extra layers added to two long-section layer sets.
 * ClashAnalysisLayers owns nine Layer objects made once in its constructor. It exposes them as one
 * sequence and as per-network node/mark pairs, and it writes and reads them in one fixed order.
 * ClashAnalysisParams wraps those layers together with observable clearance values and a display
 * factor, using a version number to decide how far an older stream is read. LoopWinWrapper adapts
 * a NodeInputLayers and CommonLayers to another layer interface and reuses one node layer set for
 * several roles.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using DALSARIO.DraNet.Data.Parameters;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Data.Verification;
using DALSARIO.Networks.Data;

namespace DALSARIO.MiTS.Data.Parameters
{
    /// <summary>
    /// Node/mark pair handed out by ClashAnalysisLayers; Mark and Node are set by the creator,
    /// while Details is built here.
    /// </summary>
    public class NodeInputLayersWrapper : NodeInputLayers
    {
        public ILayer Details
        {
            // Each get builds a new Layer, so changes made to the returned object are not kept for
            // the next call.
            get { return new Layer
            {
                Name = "foo",
                TextProperties = new TextProperties()
            }; }
        }

        public ILayer Mark { get; set; }
        public ILayer Node { get; set; }
    }

    /// <summary>
    /// Adapter that presents one NodeInputLayers and one CommonLayers through another interface;
    /// both are fixed at construction.
    /// </summary>
    public class LoopWinWrapper : LoopWin.Data.Parameters.IInputLayers
    {
        public LoopWinWrapper(NodeInputLayers node, CommonLayers common)
        {
            CommonLayers = common;
            Node = node;
        }

        public IEnumerable<ILayer> GetAllLayers()
        {
            // Passes this wrapper to the extension helper, so the result reflects the properties
            // below at the moment of the call.
            return LoopWin.Data.Parameters.IInputLayersExt.GetAllLayers(this);
        }

        public CommonLayers CommonLayers { get; }

        /// <summary>
        /// FixHead and Hydrant both hand back the same Node instance, so all three roles share one
        /// layer set.
        /// </summary>
        public NodeInputLayers FixHead => Node;
        public NodeInputLayers Hydrant => Node;
        public NodeInputLayers Node { get; }

        /// <summary>
        /// Like Pipe below, a new Layer is created on every get, so edits to it do not persist.
        /// </summary>
        public ILayer Accessory
        {
            get { return new Layer
            {
                Name = "foo"
            }; }
        }

        public ILayer Pipe
        {
            get { return new Layer
            {
                Name = "foo"
            }; }
        }

        /// <summary>
        /// Read through CommonLayers on each access, so it follows whatever that object currently
        /// holds.
        /// </summary>
        public ILayer Selection { get { return CommonLayers.Selection; } }
    }

    public class ClashAnalysisLayers : IMESSerializable, DrainInputLayers, ILayers
    {

        /// <summary>
        /// Yields the nine layers in the same order Serialize writes them, which is also the order
        /// Deserialize passes to EnsureProperties alongside a default instance.
        /// </summary>
        public IEnumerable<Layer> Layers
        {
            get
            {
                yield return Drain;
                yield return DrainNode;
                yield return DrainMark;
                yield return Pipe;
                yield return PipeNode;
                yield return PipeMark;
                yield return Sewer;
                yield return SewerNode;
                yield return SewerMark;
            }
        }

        public LayoutSettings LayoutSettings { get; }

        /// <summary>
        /// Each access builds a new wrapper, but its Mark and Node are the same Layer instances
        /// owned by this object, so edits to them are shared.
        /// </summary>
        public NodeInputLayers Drainage
        {
            get { return new NodeInputLayersWrapper
            {
                Mark = DrainMark,
                Node = DrainNode
            }; }
        }

        public NodeInputLayers Sewage
        {
            get { return new NodeInputLayersWrapper()
            {
                Mark = SewerMark,
                Node = SewerNode
            }; }
        }

        /// <summary>
        /// The LoopWin pair is built from the Pipe node and mark layers.
        /// </summary>
        public NodeInputLayers LoopWin
        {
            get { return new NodeInputLayersWrapper()
            {
                Mark = PipeMark,
                Node = PipeNode
            }; }
        }

        ILayer DrainInputLayers.Drain => Drain;

        /// <summary>
        /// Each network gets the same three-layer pattern in one colour: a line layer with arrow
        /// size enabled and text height 1000, a node layer with default line properties, and a mark
        /// layer with text height 1000. Drain uses magenta, Pipe orange and Sewer red.
        /// </summary>
        public ClashAnalysisLayers()
        {
            Drain = new Layer("D - Drain", Colors.Magenta, isVisible: true)
            {
                LineProperties = new LineProperties()
                {
                    IsArrowSizeAvailable = true
                },
                TextProperties = new TextProperties()
                {
                    Height = 1000
                }
            };
            DrainNode = new Layer("D - Node", Colors.Magenta, isVisible: true)
            {
                LineProperties = new LineProperties()
            };
            DrainMark = new Layer("D - Node Mark", Colors.Magenta, isVisible: true)
            {
                TextProperties = new TextProperties()
                {
                    Height = 1000
                }
            };

            Pipe = new Layer("L - Pipe", Colors.Orange, isVisible: true)
            {
                LineProperties = new LineProperties()
                {
                    IsArrowSizeAvailable = true
                },
                TextProperties = new TextProperties()
                {
                    Height = 1000
                }
            };
            PipeNode = new Layer("L - Node", Colors.Orange, isVisible: true)
            {
                LineProperties = new LineProperties()
            };
            PipeMark = new Layer("L - Node Mark", Colors.Orange, isVisible: true)
            {
                TextProperties = new TextProperties()
                {
                    Height = 1000
                }
            };

            Sewer = new Layer("S - Sewer", Colors.Red, isVisible: true)
            {
                LineProperties = new LineProperties()
                {
                    IsArrowSizeAvailable = true
                },
                TextProperties = new TextProperties()
                {
                    Height = 1000
                }
            };
            SewerNode = new Layer("S - Node", Colors.Red, isVisible: true)
            {
                LineProperties = new LineProperties()
            };
            SewerMark = new Layer("S - Node Mark", Colors.Red, isVisible: true)
            {
                TextProperties = new TextProperties()
                {
                    Height = 1000
                }
            };

            LayoutSettings = new LayoutSettings();
        }

        public Layer Drain { get; }
        public Layer DrainNode { get; }
        public Layer DrainMark { get; }

        public Layer Pipe { get; }
        public Layer PipeNode { get; }
        public Layer PipeMark { get; }

        public Layer Sewer { get; }
        public Layer SewerNode { get; }
        public Layer SewerMark { get; }

        /// <summary>
        /// Version 2 adds LayoutSettings after the nine layers; version 1 streams end after
        /// SewerMark.
        /// </summary>
        uint IMESSerializable.Version => 2;
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Drain);
            writer.Write(DrainNode);
            writer.Write(DrainMark);
            writer.Write(Pipe);
            writer.Write(PipeNode);
            writer.Write(PipeMark);
            writer.Write(Sewer);
            writer.Write(SewerNode);
            writer.Write(SewerMark);
            writer.Write(LayoutSettings);

        }
        /// <summary>
        /// Reads into the existing layer objects in the same order Serialize wrote them; for
        /// version 1 data LayoutSettings keeps its constructor default.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            try
            {
                reader.ReadObject(Drain);
                reader.ReadObject(DrainNode);
                reader.ReadObject(DrainMark);
                reader.ReadObject(Pipe);
                reader.ReadObject(PipeNode);
                reader.ReadObject(PipeMark);
                reader.ReadObject(Sewer);
                reader.ReadObject(SewerNode);
                reader.ReadObject(SewerMark);
                if (version == 1)
                    return;
                reader.ReadObject(LayoutSettings);
            }
            finally
            {
                // Sits in finally, so it also runs after the version 1 early return and when a
                // read throws; it receives the loaded layers together with a freshly built default
                // set in matching order.
                SerializationHelper.EnsureProperties(Layers, new ClashAnalysisLayers().Layers);
            }
        }
    }

    /// <summary>
    /// Observable clash check parameters: two clearances, a display factor and the layer set,
    /// stored and loaded in a versioned order.
    /// </summary>
    public class ClashAnalysisParams : ObservableObject, IMESSerializable
    {
        public ClashAnalysisParams()
        {
            // Defaults used for any value an older stream does not contain: vertical 300,
            // horizontal 600 and factor 1.
            VerticalClearance = 300;
            HorzClearance = 600;
            ClashSignAboveFactor = 1;
            Layers = new ClashAnalysisLayers();
        }

        public ClashAnalysisLayers Layers { get; }

        /// <summary>
        /// The factor multiplied by the vertical clearence to determine the display value of the vertical clash
        /// </summary>
        public double ClashSignAboveFactor
        {
            get { return Get<double>(); }
            set { Set(value); }
        }
        /// <summary>
        /// The vertical clearance used to determin a clash vertically
        /// </summary>
        public double VerticalClearance
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double HorzClearance
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Each version appends one item to the stream, so Deserialize stops earlier for lower
        /// versions.
        /// </summary>
        uint IMESSerializable.Version => 4;

        /// <summary>
        /// The write order must stay in step with the version checks in Deserialize, since later
        /// fields are read only for newer versions.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(VerticalClearance);
            writer.Write(Layers);
            writer.Write(HorzClearance);
            writer.Write(ClashSignAboveFactor);
        }

        /// <summary>
        /// Trace: version 1 reads only VerticalClearance; version 2 also reads Layers; version 3
        /// adds HorzClearance; version 4 adds ClashSignAboveFactor. Anything not read keeps its
        /// constructor default, such as HorzClearance 600 for a version 2 stream.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            VerticalClearance = reader.ReadDouble();
            if (version > 1)
            {
                // Not from version 0 to 1.
                reader.ReadObject(Layers);
            }
            if (version <= 2)
                return;
            HorzClearance = reader.ReadDouble();
            if (version <= 3)
                return;
            ClashSignAboveFactor = reader.ReadDouble();
        }
    }

    /// <summary>
    /// Long-section layer set that extends a base set with a Sewer and a Water Pipe layer.
    /// </summary>
    public class DraNetLongSectionLayers : IMESSerializable, ILayers
    {
        /// <summary>
        /// Built again on each enumeration: the base layers first, then Sewer, then Pipe.
        /// </summary>
        public IEnumerable<Layer> Layers => BaseLayers.Layers.Append(Sewer).Append(Pipe);
        public DraNet.Data.Parameters.Detailing.LongSectionLayers BaseLayers { get; }

        public Layer Sewer { get; }
        public Layer Pipe { get; }

        public DraNetLongSectionLayers(DraNet.Data.Parameters.Detailing.LongSectionLayers baseLayers)
        {
            BaseLayers = baseLayers;

            Sewer = new Layer("Sewer", Colors.Purple, isVisible: true)
            {
                LineProperties = new LineProperties(),
                TextProperties = new TextProperties()
            };
            Pipe = new Layer("Water Pipe", Colors.Aqua, isVisible: true)
            {
                LineProperties = new LineProperties(),
                TextProperties = new TextProperties()
            };
        }

        uint IMESSerializable.Version => 1;
        /// <summary>
        /// Only the two extra layers are written; BaseLayers is not part of this stream.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Sewer);
            writer.Write(Pipe);
        }

        /// <summary>
        /// The version is ignored, and the layers are read in the same order they were written.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(Sewer);
            reader.ReadObject(Pipe);
        }
    }

    /// <summary>
    /// Same pattern as DraNetLongSectionLayers, but the second extra layer is Drain in orange
    /// instead of a water pipe.
    /// </summary>
    public class LoopWinLongSectionLayers : IMESSerializable, ILayers
    {
        public IEnumerable<Layer> Layers => BaseLayers.Layers.Append(Sewer).Append(Drain);
        public LoopWin.Data.Parameters.Detailing.LongSectionLayers BaseLayers { get; }

        public Layer Sewer { get; }
        public Layer Drain { get; }

        public LoopWinLongSectionLayers(LoopWin.Data.Parameters.Detailing.LongSectionLayers baseLayers)
        {
            BaseLayers = baseLayers;

            Sewer = new Layer("Sewer", Colors.Purple, isVisible: true)
            {
                LineProperties = new LineProperties(),
                TextProperties = new TextProperties()
            };
            Drain = new Layer("Drain", Colors.Orange, isVisible: true)
            {
                LineProperties = new LineProperties(),
                TextProperties = new TextProperties()
            };
        }

        uint IMESSerializable.Version => 1;
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Sewer);
            writer.Write(Drain);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(Sewer);
            reader.ReadObject(Drain);
        }
    }
}
