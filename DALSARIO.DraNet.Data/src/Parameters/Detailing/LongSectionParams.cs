/*
 * Extends the shared long-section parameters with a LongSectionLayers set and routes the base
 * Layers property to it. The current stream holds only the layers. Older streams also carried base
 * settings and, in version 1, sump sizes, which are read back into the inherited properties and
 * the internal Sump.
 */
using DALSARIO.Library.Serialization;
using Layers = DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.DraNet.Data.Parameters.Detailing
{
    public class LongSectionParams : Networks.Parameters.Detailing.LongSectionParams, IMESSerializable
    {
        public LongSectionParams() : base()
        {
            LongSectLayers = new LongSectionLayers();
        }
        
        public LongSectionLayers LongSectLayers { get; }
        
        /// <summary>
        /// Non-null only after reading a version 1 stream; OutputParams copies from it when its own
        /// stream predates separate sump storage.
        /// </summary>
        internal SumpParams Sump { get; set; }
        public override System.Collections.Generic.IEnumerable<Layers.Layer> Layers
        {
            get
            {
                return LongSectLayers.Layers;
            }
        }
        #region IMESSerializable Interface Implementation

        uint IMESSerializable.Version => 5;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(LongSectLayers);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            if (version <= 4)
            {
                reader.ReadObject(LongSectLayers);
                DecimalPlaces = reader.ReadUInt32();
                HorizontalScale = reader.ReadDouble();
                VerticalScale = reader.ReadDouble();
                reader.ReadObject(Datum);
                // Cleared first, so reading a version 2 to 4 stream leaves no sump values from an
                // earlier load.
                Sump = null;
                if (version == 1)
                {
                    Sump = new SumpParams();
                    Sump.Padding = reader.ReadDouble();
                    Sump.Thickness = reader.ReadDouble();
                }
                // The X interval is present from version 3, the Y interval from version 4.
                if (version <= 2) return;

                XDetailInterval = reader.ReadDouble();

                if (version <= 3) return;
                YDetailInterval = reader.ReadDouble();
            }
            else reader.ReadObject(LongSectLayers);
        }
        #endregion
        
    }
}
