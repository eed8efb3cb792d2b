/*
 * Extends an earthworks 3D layer set with six network layers for drains, pipes and sewers. Each is
 * a MultiColorLayer named after a LayerNames member and given one default colour. Layers walks the
 * earthworks layers first and then the six added here. Serialization covers just the six new
 * layers; the wrapped earthworks set is not written by this class. The parameterless constructor
 * creates its own earthworks set instead of sharing one.
 */
using DALSARIO.EW3D.Data.Parameters.Layers;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using System.Collections.Generic;
using System.Windows.Media;
using DALSARIO.Library.Serialization;
using System;
using SingleColor = DALSARIO.MiTS.Common.Data.Layers.SingleColor;

namespace DALSARIO.MiTS.Data.Parameters
{
    public class ThreeDLayers : IMESSerializable, IThreeDLayers
    {
        public ThreeDLayers() : this(new EW3D.Data.Parameters.Layers.ThreeDLayers())
        {
        }

        /// <summary>
        /// Member names become layer names through ToString, so renaming one renames the layer. For
        /// example, Sump is named "Drain_Node" and Manhole "SewNet_Node".
        /// </summary>
        public enum LayerNames {
            Drain_Node,
            Drain,
            LoopWin_Node,
            Pipe,
            SewNet_Node,
            Sewer
        }

        /// <summary>
        /// Stores the earthworks set as given; Parameters passes ew.Output.ThreeDLayers, so both
        /// refer to one object.
        /// </summary>
        public ThreeDLayers(EW3D.Data.Parameters.Layers.ThreeDLayers ewLayers)
        {
            EWLayers = ewLayers;
            Sump = new MultiColorLayer(LayerNames.Drain_Node.ToString(), new SingleColor(Colors.Gray));
            Drain = new MultiColorLayer(LayerNames.Drain.ToString(), new SingleColor(Colors.Brown));
            Node = new MultiColorLayer(LayerNames.LoopWin_Node.ToString(), new SingleColor(Colors.Brown));
            Pipe = new MultiColorLayer(LayerNames.Pipe.ToString(), new SingleColor(Colors.White));
            Manhole = new MultiColorLayer(LayerNames.SewNet_Node.ToString(), new SingleColor(Colors.Gray));
            Sewer = new MultiColorLayer(LayerNames.Sewer.ToString(), new SingleColor(Colors.Blue));
        }

        public EW3D.Data.Parameters.Layers.ThreeDLayers EWLayers { get; }
        /// <summary>
        /// An iterator: nothing runs until it is enumerated, and each enumeration reads
        /// EWLayers.Layers again.
        /// </summary>
        public IEnumerable<MultiColorLayer> Layers
        {
            get
            {
                foreach (MultiColorLayer layer in EWLayers.Layers)
                {
                    yield return layer;
                }
                yield return Sump;
                yield return Drain;
                yield return Node;
                yield return Pipe;
                yield return Manhole;
                yield return Sewer;
            }
        }

        public MultiColorLayer Sump { get; }
        public MultiColorLayer Drain { get; }
        public MultiColorLayer Node { get; }
        public MultiColorLayer Pipe { get; }
        public MultiColorLayer Manhole { get; }
        public MultiColorLayer Sewer { get; }

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Sump);
            writer.Write(Drain);
            writer.Write(Node);
            writer.Write(Pipe);
            writer.Write(Manhole);
            writer.Write(Sewer);
        }

        /// <summary>
        /// The version is not checked, and the six layers must be read in the order Serialize
        /// writes them.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(Sump);
            reader.ReadObject(Drain);
            reader.ReadObject(Node);
            reader.ReadObject(Pipe);
            reader.ReadObject(Manhole);
            reader.ReadObject(Sewer);
        }
    }
}
