/*
 * Reads and writes the MSMA2 stream parts: sub-catchment area providers, a flow-coefficient
 * provider, and catchment runoff coefficients, either one at a time or as a collection. A
 * collection is written as a count followed by records. Each runoff-coefficient record starts with
 * version 1, then holds the name, the impervious fields and the pervious fields. Deserialize reads
 * these in the same order that Serialize writes them, and reads the version without checking it.
 */
namespace DALSARIO.PondCAD.Data.EntitiesSerialization
{
    using DALSARIO.Library.Serialization;
    using DALSARIO.PondCAD.Engine;
    using DALSARIO.PondCAD.Engine.DetPond_MSMA2;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using DALSARIO.Utilities.Utils;

    public static class PCSerializerMSMA2Helper
    {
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
        /// Uses the same byte layout as the MSMA1 reader. The difference is that the state goes to
        /// StdDuration.StdDurationComputer, and its result is passed to Create along with the
        /// values read.
        /// </summary>
        public static SubcatchmentAreaProvider DeserializeSubCatchmentAreaProvider(IMESDeserializer reader,string state)
        {
            reader.ReadUInt32();
            var tc = reader.ReadDouble();
            var depth = reader.ReadDouble();
            var p = PCSerializerHelper.DeserializeDict(reader);
            var mp = PCSerializerHelper.DeserializeDict(reader);
            var customLandUse = PCSerializerHelper.DeserializeDict2(reader);
            
            return SubcatchmentAreaProvider.Create(StdDuration.StdDurationComputer(state), tc, depth, p, mp, customLandUse);
        }

        /// <summary>
        /// The block is optional. When the inner flag is set, one stored array is applied to every
        /// ARIValues member, so an array [a, b, c, d] gives each ARI the user-defined values a, b,
        /// c, d with 1 as the last argument.
        /// </summary>
        public static void Deserialize(FCProvider_MSMA2 fc, IMESDeserializer reader)
        {

            if (reader.ReadBoolean())
            {
                fc.State = reader.ReadString();
                fc.Location = reader.ReadString();
                fc.SetLocation();
                
                if(reader.ReadBoolean())
                {
                    var data = reader.DeserializeDoubleArray();
                    foreach(var item in EnumUtils.GetValues<ARIValues>())
                    {
                        fc.AddUserDefined(item, data[0], data[1], data[2], data[3], 1);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the count first so that the collection reader knows how many records follow.
        /// </summary>
        public static void Serialize(List<CatchmentRunoffCoefficient> prj, IMESSerializer writer)
        {
            writer.Write(prj.Count);
            foreach (var item in prj)
            {
                item.Serialize(writer);
            }
        }
        /// <summary>
        /// The field order here must match Deserialize below. Adding a field means changing both
        /// methods together.
        /// </summary>
        public static void Serialize(this CatchmentRunoffCoefficient prj, IMESSerializer writer)
        {
            const uint ver = 1;
            writer.Write(ver);
            writer.Write(prj.Name);
            writer.Write(prj.ImperviousLandUse);
            writer.Write(prj.ImperviousArea);
            writer.Write(prj._ImperviousRunoffLess10years);
            writer.Write(prj._customImperviousRunoffLess10years);
            writer.Write(prj._ImperviousRunoffMore10years);
            writer.Write(prj._customImperviousRunoffMore10years);
            writer.Write(prj.PerviousLandUse);
            writer.Write(prj.PerviousArea);
            writer.Write(prj._PerviousRunoffLess10years);
            writer.Write(prj._customPerviousRunoffLess10years);
            writer.Write(prj._PerviousRunoffMore10years);
            writer.Write(prj._customPerviousRunoffMore10years);
        }
        /// <summary>
        /// Reads the fields in exactly the order Serialize writes them, including the separate
        /// custom runoff values for each case.
        /// </summary>
        public static void Deserialize(this CatchmentRunoffCoefficient prj, IMESDeserializer reader)
        {
            reader.ReadUInt32();
            prj.Name = reader.ReadString();
            prj.ImperviousLandUse  = reader.ReadString();
            prj.ImperviousArea = reader.ReadDouble();
            prj._ImperviousRunoffLess10years  = reader.ReadDouble();
            prj._customImperviousRunoffLess10years = reader.ReadDouble();
            prj._ImperviousRunoffMore10years = reader.ReadDouble();
            prj._customImperviousRunoffMore10years = reader.ReadDouble();
            prj.PerviousLandUse = reader.ReadString();
            prj.PerviousArea = reader.ReadDouble();
            prj._PerviousRunoffLess10years = reader.ReadDouble();
            prj._customPerviousRunoffLess10years = reader.ReadDouble();
            prj._PerviousRunoffMore10years = reader.ReadDouble();
            prj._customPerviousRunoffMore10years = reader.ReadDouble();
        }
        /// <summary>
        /// Clears the collection first, so it ends up holding exactly the stored records. Each
        /// record is a new CatchmentRunoffCoefficient filled before it is added.
        /// </summary>
        public static void Deserialize(ObservableCollection<CatchmentRunoffCoefficient> catchments, IMESDeserializer reader)
        {
            catchments.Clear();
            var count = reader.ReadInt32();
            for (var i = 0; i < count; ++i)
            {
                var item = new CatchmentRunoffCoefficient();
                item.Deserialize(reader);
                catchments.Add(item);
            }
        }
    }
}
