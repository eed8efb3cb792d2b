/*
 * Persists sediment basin parameters. Serialize always writes version 2 and delegates the body to
 * LegacySerialization, while Deserialize still reads the version 1 layout of five raw fields for
 * older streams.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Parameters.PondCAD;

namespace DALSARIO.PondCAD.Data.Parameters
{
    public static class ParaSedBasinSerializer
    {
        public static void Serialize(this ParaSedBasin prj, IMESSerializer writer)
        {
            uint ver = 2;
            writer.Write(ver);

            LegacySerialization.Write(writer, prj);
        }

        public static void Deserialize(this ParaSedBasin prj, IMESDeserializer reader)
        {
            // we will only check if version less than 2.
            var ver = reader.ReadUInt32();
            // Versions below 2 hold L1Y1, L1W1, the two minimum depths and RiserPipeHead directly;
            // versions of 2 and above are read by LegacySerialization.
            if (ver < 2)
            {
                prj.L1Y1 = reader.ReadDouble();
                prj.L1W1 = reader.ReadDouble();
                prj.minimumSettlingDepth = reader.ReadDouble();
                prj.minimumSedimentStorageDepth = reader.ReadDouble();
                prj.RiserPipeHead = reader.ReadInt32();
            }
            else
            {
                LegacySerialization.Read(reader, prj);
            }
        }
    }
}
