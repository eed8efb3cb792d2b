/*
 * Saves and loads an erosion and sediment control design project. Saving writes version 2 and then
 * the whole project through writer.Write, and loading a version-2 stream uses reader.ReadObject. A
 * version-1 stream is read field by field into three legacy objects (soil losses, sediment yields
 * and sediment trapping), which a Converter then maps into the project's current Data object.
 * Every nested reader consumes its own version number first, and several use it to decide which
 * fields follow. Optional sub-objects are preceded by a boolean presence flag.
 */
namespace DALSARIO.PondCAD.Data.EntitiesSerialization
{
    using DALSARIO.Library.Serialization;
    using DALSARIO.PondCAD.Data.Entities.ESCP;
    using DALSARIO.PondCAD.Data.Entities.ESCP.Legacy;
    using DALSARIO.PondCAD.Data.Parameters.ESCP;

    public static class ESCPDesignProjectSerializer
    {
        public static void Serialize(ESCPDesignProject data, IMESSerializer writer)
        {
            const uint ver = 2;
            writer.Write(ver);
            writer.Write(data);
        }
        /// <summary>
        /// Version 1 holds the name followed by an optional design-data block. If the flag is
        /// false, the method returns and DesignData is left as it was.
        /// </summary>
        public static void Deserialize(ESCPDesignProject project, IMESDeserializer reader)
        {
            const uint vSOne = 1;
            var ver = reader.ReadUInt32();
            if (ver == vSOne)
            {
                project.Name = reader.ReadString();
                if (!reader.ReadBoolean())
                {
                    return;
                }
                // A fresh Data object is created, so the loaded design replaces any existing one
                // instead of being merged into it.
                project.DesignData = new DALSARIO.PondCAD.Data.Entities.ESCP.Data();
                Deserialize(project.DesignData, reader);
            }
            else
            {
                reader.ReadObject(project);
            }
        }
        /// <summary>
        /// Fills the three legacy objects and converts them into data. The conversion is in
        /// finally, so it still runs if a read throws partway through, using whatever was read up
        /// to that point; the exception then continues to the caller.
        /// </summary>
        static void Deserialize(DALSARIO.PondCAD.Data.Entities.ESCP.Data data, IMESDeserializer reader)
        {
            var legacySoilLosses = new SoilLosses();
            var legacySedY = new SedimenYields();
            var legacySedT = new SedimentTrapping();
            try
            {
                var ver = reader.ReadUInt32();
                if (reader.ReadBoolean())
                {
                    Deserialize(legacySoilLosses, reader);
                }
                if (reader.ReadBoolean())
                {
                    // The yields take legacySoilLosses as their parent, so each yield zone is
                    // built with a link to the soil losses read just before it.
                    Deserialize(legacySoilLosses, legacySedY, reader);
                }
                const int vOne = 1;
                // A version-1 block has no sediment-trapping section. Returning inside try still
                // runs the finally conversion, with legacySedT left at its defaults.
                if (ver == vOne)
                {
                    return;
                }
                if (reader.ReadBoolean())
                {
                    Deserialize(legacySedT, reader);
                }
            }
            finally
            {
                var converter = new Converter();
                converter.Convert(legacySoilLosses, legacySedY, legacySedT, data);
            }
        }
        static void Deserialize(SedimentTrapping data, IMESDeserializer reader)
        {
            reader.ReadUInt32();
            data.ARI = reader.ReadDouble();
            data.BulkDensity = reader.ReadDouble();
            data.DesignedSedimentZoneCapacity = reader.ReadDouble();
            data.TrappingEfficiency = reader.ReadDouble();
        }
        /// <summary>
        /// The soil-loss section inside a zone is optional and is read into the zone's existing
        /// SoilLoss object.
        /// </summary>
        static void Deserialize(SedimenYieldData zone, IMESDeserializer reader)
        {
            reader.ReadUInt32();
            zone.A = reader.ReadDouble();
            zone.C = reader.ReadDouble();
            zone.ZoneName = reader.ReadString();
            zone.RainfallDepth = reader.ReadDouble();
            if (reader.ReadBoolean())
            {
                Deserialize(zone.SoilLoss, reader);
            }
            zone.StormDuration = reader.ReadDouble();
            zone.Tc = reader.ReadDouble();
        }
        /// <summary>
        /// The zones are cleared first, so afterwards the list holds exactly count entries. A count
        /// of zero or less leaves it empty.
        /// </summary>
        static void Deserialize(SoilLosses parent, SedimenYields data, IMESDeserializer reader)
        {
            reader.ReadUInt32();
            data.Zones.Clear();
            var count = reader.ReadInt32();
            for (var i = 0; i < count; ++i)
            {
                var zone = new SedimenYieldData(parent);
                Deserialize(zone, reader);
                data.Zones.Add(zone);
            }
        }
        static void Deserialize(TextureComposition data, IMESDeserializer reader)
        {
            // Version 1 stops after Silt; later versions add FineSand.
            var ver = reader.ReadUInt32();
            data.Clay = reader.ReadDouble();
            data.OM = reader.ReadDouble();
            data.CoarseSand = reader.ReadDouble();
            data.Silt = reader.ReadDouble();
            const uint verOlder = 1;
            if (ver == verOlder)
            {
                return;
            }
            data.FineSand = reader.ReadDouble();
        }
        static void Deserialize(SoilTexture data, IMESDeserializer reader)
        {
            reader.ReadUInt32();
            data.HydrologicalSoilGroup = reader.ReadString();
            data.Name = reader.ReadString();
            data.PermeabilityCode = reader.ReadInt32();
            data.SoilStructureCode = reader.ReadInt32();
        }
        /// <summary>
        /// Version 1 stores a single slope length and steepness inline. They are wrapped into one
        /// LS entry named "1" so the data has the same list shape as newer versions.
        /// </summary>
        private static void DeserializeVer1(SoilLossData data, IMESDeserializer reader)
        {
            data.CFactor = reader.ReadDouble();
            if (reader.ReadBoolean())
            {
                data.Composition = new TextureComposition();
                Deserialize(data.Composition, reader);
            }
            var HorizontalSlopeLength = reader.ReadDouble();
            data.PFactor = reader.ReadDouble();
            var SlopeSteepness = reader.ReadDouble();
            if (reader.ReadBoolean())
            {
                data.SoilTexture = new SoilTexture();
                Deserialize(data.SoilTexture, reader);
            }
            data.ZoneName = reader.ReadString();
            data.LSes.Clear();
            data.LSes.Add(new LSFactorData { HorizontalSlopeLength = HorizontalSlopeLength, SlopeSteepness = SlopeSteepness, AreaName = "1" });
        }

        /// <summary>
        /// Version 2 stores a count followed by pairs of doubles. Entries are named by their
        /// zero-based index, so two pairs become "0" and "1".
        /// </summary>
        private static void Deserialize2(SoilLossData data, IMESDeserializer reader)
        {
            data.CFactor = reader.ReadDouble();
            if (reader.ReadBoolean())
            {
                data.Composition = new TextureComposition();
                Deserialize(data.Composition, reader);
            }
            data.PFactor = reader.ReadDouble();
            if (reader.ReadBoolean())
            {
                data.SoilTexture = new SoilTexture();
                Deserialize(data.SoilTexture, reader);
            }
            data.ZoneName = reader.ReadString();
            var count = reader.ReadInt32();
            data.LSes.Clear();
            for (var i = 0; i < count; ++i)
            {
                var value1 = reader.ReadDouble();
                var value2 = reader.ReadDouble();
                data.LSes.Add(new LSFactorData { HorizontalSlopeLength = value1, SlopeSteepness = value2, AreaName = string.Format("{0}", i) });
            }
        }

        /// <summary>
        /// Versions 1 and 2 go to their own readers. Any other number, for example 3, reads the
        /// current layout, where each LS entry is its own record with a version and a stored area
        /// name.
        /// </summary>
        static void Deserialize(SoilLossData data, IMESDeserializer reader)
        {
            var ver = reader.ReadUInt32();
            if (ver == 1)
            {
                DeserializeVer1(data, reader);
                return;
            }
            if (ver == 2)
            {
                Deserialize2(data, reader);
                return;
            }
            data.CFactor = reader.ReadDouble();
            if (reader.ReadBoolean())
            {
                data.Composition = new TextureComposition();
                Deserialize(data.Composition, reader);
            }
            data.PFactor = reader.ReadDouble();
            if (reader.ReadBoolean())
            {
                data.SoilTexture = new SoilTexture();
                Deserialize(data.SoilTexture, reader);
            }
            data.ZoneName = reader.ReadString();
            var count = reader.ReadInt32();
            data.LSes.Clear();
            for (var i = 0; i < count; ++i)
            {
                var lsup = new LSFactorData();
                Deserialize(lsup, reader);
                data.LSes.Add(lsup);
            }
        }
        static void Deserialize(LSFactorData data, IMESDeserializer reader)
        {
            reader.ReadUInt32();
            data.AreaName = reader.ReadString();
            data.HorizontalSlopeLength = reader.ReadDouble();
            data.SlopeSteepness = reader.ReadDouble();
        }
        /// <summary>
        /// Each soil-loss zone is built with the shared SoilLosses parent. Clearing first makes the
        /// list match the stored count.
        /// </summary>
        static void Deserialize(SoilLosses parent, SoilLossZoneData data, IMESDeserializer reader)
        {
            reader.ReadUInt32();
            data.SiteCondition = reader.ReadString();
            data.Zones.Clear();
            var count = reader.ReadInt32();
            for (var i = 0; i < count; ++i)
            {
                var zone = new SoilLossData(parent);
                Deserialize(zone, reader);
                data.Zones.Add(zone);
            }
        }
        /// <summary>
        /// Reads R and then the list of site conditions. The same SoilLosses object is passed down
        /// as the parent of every zone.
        /// </summary>
        static void Deserialize(SoilLosses data, IMESDeserializer reader)
        {
            reader.ReadUInt32();
            data.R = reader.ReadDouble();
            data.SoilLossConditions.Clear();
            var count = reader.ReadInt32();
            for (var i = 0; i < count; ++i)
            {
                var condition = new SoilLossZoneData();
                Deserialize(data, condition, reader);
                data.SoilLossConditions.Add(condition);
            }
        }
    }
}
