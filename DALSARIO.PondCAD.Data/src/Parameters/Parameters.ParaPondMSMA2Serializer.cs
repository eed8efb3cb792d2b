/*
 * Persists MSMA2 pond parameters. Serialize always tags the stream with version 4 and delegates
 * the body to LegacySerialization. Deserialize routes versions below 4 to a hand-written reader
 * for older flat layouts and sends everything else back to LegacySerialization.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Parameters.PondCAD;

namespace DALSARIO.PondCAD.Data.Parameters
{
    public static class ParaPondMSMA2Serializer
    {
        public static void Serialize(this ParaPond_MSMA2 prj, IMESSerializer writer)
        {
            uint ver = 4;
            writer.Write(ver);
            
            LegacySerialization.Write(writer, prj);
        }

        /// <summary>
        /// Older layouts grow by appending: version 1 holds the first nine fields, version 2 adds
        /// PreDevTcMethod and version 3 adds ShowPondRoutingTable, so a version 2 stream yields ten
        /// reads and then returns.
        /// </summary>
        private static void DeserializeVerLessThan4(this ParaPond_MSMA2 prj, IMESDeserializer reader, uint version)
        {
            prj.Freeboard = reader.ReadDouble();
            prj.PondArea = reader.ReadDouble();
            prj.PipeCulvert = reader.ReadDouble();
            prj.PipeGradient = reader.ReadInt32();
            prj.Method = reader.ReadEnum<DetMethod>();
            prj.IncrementalFactor = reader.ReadDouble();
            prj.TrialNo = reader.ReadInt32();
            prj.TimeStep = reader.ReadInt32();
            prj.MinPondArea = reader.ReadDouble();

            if (version == 1) return;

            prj.PreDevTcMethod = reader.ReadEnum<TcCalculationMethod>();

            if (version == 2) return;

            prj.ShowPondRoutingTable = reader.ReadBoolean();
        }

        public static void Deserialize(this ParaPond_MSMA2 prj, IMESDeserializer reader)
        {
            // we will only check if version less than 4.
            var ver = reader.ReadUInt32();
            // Only 1 and 2 return early inside the older reader; a version 3 stream reads all
            // eleven fields.
            if (ver < 4)
            {
                prj.DeserializeVerLessThan4(reader, ver);
            }
            else
            {
                LegacySerialization.Read(reader, prj);
            }
        }
    }
}
