/*
 * Reads the MSMA1 stream parts for a flow-coefficient provider and for a sub-catchment area
 * provider, and writes the area provider. The area-provider writer and reader mirror each other:
 * version, Tc, total area, then the pervious, impervious and custom tables through
 * PCSerializerHelper. The flow-coefficient part is optional and carries an ARI-keyed table of
 * arrays.
 */
namespace DALSARIO.PondCAD.Data.EntitiesSerialization
{
    using DALSARIO.Library.Serialization;
    using DALSARIO.PondCAD.Engine;
    using DALSARIO.PondCAD.Engine.DetPond;
    using System.Collections.Generic;

    public static class PCSerializerMSMA1Helper
    {
        /// <summary>
        /// Reads count entries. Each key is followed by a flag that says whether an array follows;
        /// if the flag is false, null is stored under that key. A repeated key makes Dictionary.Add
        /// throw.
        /// </summary>
        private static Dictionary<ARIValues, double[]> DeserializeDict(IMESDeserializer reader)
        {
            var dic = new Dictionary<ARIValues, double[]>();
            var count = reader.ReadInt32();
            for (var i = 0; i < count; ++i)
            {
                var key = reader.ReadEnum<ARIValues>();
                if (reader.ReadBoolean())
                {
                    var value = reader.DeserializeDoubleArray();
                    dic.Add(key, value);
                }
                else
                {
                    dic.Add(key, null);
                }
            }
            return dic;
        }

        /// <summary>
        /// The whole block is optional, and fc is untouched when the flag is false. SetLocation
        /// runs before the stored table is applied through Setfcvalues.
        /// </summary>
        public static void Deserialize(this FCProvider fc, IMESDeserializer reader)
        {

            if (reader.ReadBoolean())
            {
                fc.State = reader.ReadString();
                fc.Location = reader.ReadString();
                fc.SetLocation();
                fc.Setfcvalues(DeserializeDict(reader));
            }
        }
        public static void Serialize(SubcatchmentAreaProvider sio, IMESSerializer writer)
        {
            const uint ver = 1;
            writer.Write(ver);
            writer.Write(sio.Tc);
            writer.Write(sio.TotalArea);
            PCSerializerHelper.Serialize(sio.GetPerviousAll(), writer);
            PCSerializerHelper.Serialize(sio.GetImperviousAll(), writer);
            PCSerializerHelper.Serialize(sio.GetCustomAll(), writer);
        }
        /// <summary>
        /// The value read here as depth is the one Serialize wrote from TotalArea. The version is
        /// read but not checked.
        /// </summary>
        public static SubcatchmentAreaProvider DeserializeSubCatchmentAreaProvider(IMESDeserializer reader)
        {
            reader.ReadUInt32();
            var tc = reader.ReadDouble();
            var depth = reader.ReadDouble();
            var p = PCSerializerHelper.DeserializeDict(reader);
            var mp = PCSerializerHelper.DeserializeDict(reader);
            var customLandUse = PCSerializerHelper.DeserializeDict2(reader);
            return SubcatchmentAreaProvider.Create(tc, depth, p, mp, customLandUse);
        }
    }
}
