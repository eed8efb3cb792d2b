/*
 * Extends the shared long-section parameters with its own set of long-section layers, which it
 * reports as its Layers. Version 4 data stores only those layers. Data at version 3 or earlier
 * also stored decimal places, scales, datum and detail intervals, and Deserialize reads these into
 * base-class properties.
 */
using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Library.Serialization;

namespace DALSARIO.SewNet.Data.Parameters.Detailing
{
    public class LongSectionParams : DALSARIO.Networks.Parameters.Detailing.LongSectionParams, IMESSerializable
    {
        public LongSectionParams()
        {
            LonSectLayers = new LongSectionLayers();
        }

        public LongSectionLayers LonSectLayers { get; }

        /// <summary>
        /// Replaces the base layer list with the layers from LonSectLayers.
        /// </summary>
        public override IEnumerable<Layer> Layers => LonSectLayers.Layers;

        #region IMESSerializable Members

        uint IMESSerializable.Version { get { return 4; } }

        /// <summary>
        /// Only the layers are written, so base properties such as the scales are not saved by this
        /// method.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(LonSectLayers);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // The old layout starts with the layers followed by base settings. Version 1 ends
            // after Datum, version 2 after XDetailInterval, and version 3 also reads
            // YDetailInterval.
            if (version <= 3)
            {
                reader.ReadObject(LonSectLayers);
                DecimalPlaces = reader.ReadUInt32();
                HorizontalScale = reader.ReadDouble();
                VerticalScale = reader.ReadDouble();
                reader.ReadObject(Datum);
                if (version <= 1) return;
                XDetailInterval = reader.ReadDouble();
                if (version <= 2) return;
                YDetailInterval = reader.ReadDouble();
            }
            else
            {
                // Version 4 and later store only the layers.
                reader.ReadObject(LonSectLayers);
            }
        }

        #endregion
    }
}
