/*
 * Saves IDF parameters under version 3 through LegacySerialization, and still reads the older
 * versions 1 and 2 field by field.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Data.Parameters
{
    public static class ParaIDFSerializer
    {
        public static void Serialize(this ParaIDF prj, IMESSerializer writer)
        {
            const uint version = 3;
            writer.Write(version);

            LegacySerialization.Write(writer, prj);

        }

        public static void DeserializeVerLessThan3(this ParaIDF prj, IMESDeserializer reader, uint version)
        {

            prj.CatchmentArea = reader.ReadDouble();

            // Version 1 holds only CatchmentArea. Any other version below 3 also carries
            // IncludeCCF, so version 2 reads a double and then the enum.
            if (version == 1)
                return;

            prj.IncludeCCF = reader.ReadEnum<CCFEnum>();
        }
        public static void Deserialize(this ParaIDF prj, IMESDeserializer reader)
        {
            var version = reader.ReadUInt32();
            // Version 3 or higher goes to LegacySerialization.Read, which pairs with the Write
            // call in Serialize.
            if (version < 3)
            {
                DeserializeVerLessThan3(prj, reader, version);
                return;
            }
            LegacySerialization.Read(reader, prj);
        }

    }
}
