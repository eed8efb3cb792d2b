/*
 * Extends the shared long section parameters with the layers used for long section drawings and
 * exposes those layers through the Layers override. Older streams stored the inherited scale,
 * datum and interval settings inline; these are decoded version by version.
 */
using System.Collections.Generic;

namespace DALSARIO.LoopWin.Data.Parameters.Detailing
{
    using DALSARIO.Networks.Parameters;
    using Library.Serialization;
    using MiTS.Common.Data.Layers;
    using MiTS.Common.Data.Parameters;
    using DALSARIO.LoopWin.Data.Parameters.Detailing;

    public class LongSectionParams : DALSARIO.Networks.Parameters.Detailing.LongSectionParams, IMESSerializable
    {
        #region Constructors
        public LongSectionParams()
        {
            this.LongSectLayers = new LongSectionLayers();
        }
        #endregion

        #region Properties

        public LongSectionLayers LongSectLayers { get; }

        public override IEnumerable<Layer> Layers     => this.LongSectLayers.Layers;
        #endregion

        #region IMESSerializable
        uint IMESSerializable.Version => 6;
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(this.LongSectLayers);
        }
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Up to version 5, the inherited settings were stored inline after the layers. Traced
            // by version: v1 stops after the discarded double, v2 and v3 stop after
            // XDetailInterval, v4 stops after discarding a boolean, and v5 also reads
            // YDetailInterval.
            if (version <= 5)
            {
                reader.ReadObject(this.LongSectLayers);
                this.DecimalPlaces    = reader.ReadUInt32();
                this.HorizontalScale  = reader.ReadDouble();
                this.VerticalScale    = reader.ReadDouble();
                reader.ReadObject(this.Datum);
                if (version == 1)
                    reader.ReadDouble(); // Was for detailing but not in the interface
                if (version < 2)
                    return;
                this.XDetailInterval = reader.ReadDouble();
                if (version <= 3)
                    return;
                if (version == 4)
                    reader.ReadBoolean(); // Addition in version 5 -> ShowDetails
                if (version <= 4)
                    return;
                this.YDetailInterval = reader.ReadDouble();
            }
            else
            {
                // Version 6 and later streams hold only the layers in this method.
                reader.ReadObject(this.LongSectLayers);
            }
        }
        #endregion
    }
}
