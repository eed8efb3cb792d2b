/*
 * Extends a SewNet long-section layer set with two extra layers, a water pipe and a drain, each
 * given a fixed name, colour and fresh line and text properties. Layers lists the base layers
 * followed by these two. Serialization stores just the two extras; the base set is not written by
 * this class.
 */
using System.Collections.Generic;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.SewNet.Data.Parameters.Detailing;
using System;
using System.Linq;
using System.Windows.Media;

namespace DALSARIO.MiTS.Data.Parameters
{
    public class SewNetLongSectionLayers : IMESSerializable, ILayers
    {
        /// <summary>
        /// Built with LINQ Append on each read, so it reflects the base set's layers at that
        /// moment.
        /// </summary>
        public IEnumerable<Layer> Layers => BaseLayers.Layers.Append(Pipe).Append(Drain);

       

        public LongSectionLayers BaseLayers { get; }
        public Layer Pipe { get; }
        public Layer Drain { get; }

        public SewNetLongSectionLayers(LongSectionLayers baseLayers)
        {
            BaseLayers = baseLayers;
            Pipe = new Layer("Water Pipe", Colors.Aqua, true)
            {
                LineProperties = new LineProperties(),
                TextProperties = new TextProperties()
            };

            Drain = new Layer("Drain", Colors.Orange, true)
            {
                LineProperties = new LineProperties(),
                TextProperties = new TextProperties()
            };
        }



        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Pipe);
            writer.Write(Drain);
        }

        /// <summary>
        /// The version argument is ignored, and reads must stay in the order Serialize writes.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(Pipe);
            reader.ReadObject(Drain);
        }
    }
}
