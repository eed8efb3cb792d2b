/*
 * Combines the earthwork cut-section layers with three layers of its own for drains, pipes and
 * sewers. The own layers are enumerated and serialized after the earthwork layers, always in
 * drain, pipe, sewer order. Each own layer is created with a fixed colour and fresh line and text
 * properties. Deserialization reads the earthwork layers and the drain layer, and reads pipe and
 * sewer only for version 2 data. Afterwards it fills in layer properties from a freshly built
 * default instance.
 */
using System.Collections.Generic;
using DALSARIO.EW3D.Data.Parameters.Layers;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Parameters.EW3D;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;

namespace DALSARIO.MiTS.Data
{
    public class CutSectionLayers : IMESSerializable, ILayers
    {
        public Layer Drain { get; }

        public Layer Sewer { get; }

        public Layer Pipe { get; }

        public EW3D.Data.Parameters.Layers.CutSectionLayers EWLayers { get; private set; }

        public CutSectionLayers(EW3D.Data.Parameters.Layers.CutSectionLayers ewLayers)
        {
            EWLayers = ewLayers;
            Drain = new Layer(TextLayerEnum.Drains.ToString(), Colors.Purple, true)
            {
                LineProperties = new LineProperties(),
                TextProperties = new TextProperties()
            };

            Sewer = new Layer(TextLayerEnum.Sewers.ToString(), Colors.Orange, true)
            {
                LineProperties = new LineProperties(),
                TextProperties = new TextProperties(),
            };

            Pipe = new Layer(TextLayerEnum.Pipes.ToString(), Colors.Blue, true)
            {
                LineProperties = new LineProperties(),
                TextProperties = new TextProperties(),
            };
        }

        public IEnumerable<Layer> Layers
        {
            get
            {
                foreach (var layer in EWLayers.Layers)
                    yield return layer;

                yield return Drain;
                yield return Pipe;
                yield return Sewer;
            }
        }

        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(EWLayers);
            writer.Write(Drain);
            writer.Write(Pipe);
            writer.Write(Sewer);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            try
            {
                EWLayers = reader.ReadObject<EW3D.Data.Parameters.Layers.CutSectionLayers>();
                reader.ReadObject(Drain);

                // Version 1 data ends after the drain layer, so Pipe and Sewer keep the defaults
                // set in the constructor.
                if (version == 1)
                    return;

                reader.ReadObject(Pipe);
                reader.ReadObject(Sewer);
            }
            finally
            {
                // This sits in a finally block, so it runs even after the early return or a read
                // that throws. The template takes its earthwork layers from a new default
                // earthwork instance.
                var template = new CutSectionLayers(new EW3D.Data.Parameters.Layers.CutSectionLayers());
                SerializationHelper.EnsureProperties(Layers, template.Layers);
            }
        }
    }
}
