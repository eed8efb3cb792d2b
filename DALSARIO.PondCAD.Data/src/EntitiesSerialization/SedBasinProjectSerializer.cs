/*
 * Writes and reads a SedBasinProject and its Requirement, Sizing and Outlet parts as a chain of
 * version-tagged blocks through IMESSerializer and IMESDeserializer. The public Serialize and
 * Deserialize on SedBasinProject are the only entry points of this internal class. They handle the
 * project's own version and fields, then call the private extension methods for the three parts in
 * a fixed order. Each part writes a uint version before its data, and its reader uses that number
 * to decide which layout follows. The outlet is now stored through LegacySerialization, while a
 * version 1 outlet can still be read field by field.
 */
using System;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Engine.OSD;
using DALSARIO.PondCAD.Project;

namespace DALSARIO.PondCAD.Data.EntitiesSerialization
{
    internal static class SedBasinProjectSerializer
    {
        private static void Serialize(this BasinRequirement prj, IMESSerializer writer)
        {
            // Version 2 stores nine doubles. A version 1 block, which Deserialize below still
            // reads, holds only the first five.
            const uint version = 2;
            writer.Write(version);
            writer.Write(prj.RequiredSettlingZoneVolumeAreaWet);
            writer.Write(prj.RequiredTotalBasinVolumeAreaWet);
            writer.Write(prj.RequiredTotalBasinVolumeWet);
            writer.Write(prj.RequiredSettlingZoneVolumeWet);
            writer.Write(prj.RequiredSedimentStorageZoneVolumeWet);
            writer.Write(prj.LBasinRequirement);
            writer.Write(prj.SBasinRequirement);
            writer.Write(prj.NBasinRequirement);
            writer.Write(prj.TtotalBasinRequirement);

        }

        private static void Deserialize(this BasinRequirement prj, IMESDeserializer reader)
        {
            // For version 1, reading stops after five doubles, so LBasinRequirement,
            // SBasinRequirement, NBasinRequirement and TtotalBasinRequirement keep whatever values
            // prj already had. Any other number, including 0, reads all nine.
            var version = reader.ReadUInt32();
            prj.RequiredSettlingZoneVolumeAreaWet = reader.ReadDouble();
            prj.RequiredTotalBasinVolumeAreaWet = reader.ReadDouble();
            prj.RequiredTotalBasinVolumeWet = reader.ReadDouble();
            prj.RequiredSettlingZoneVolumeWet = reader.ReadDouble();
            prj.RequiredSedimentStorageZoneVolumeWet = reader.ReadDouble();
            // ver 1
            if (version == 1) return;

            prj.LBasinRequirement = reader.ReadDouble();
            prj.SBasinRequirement = reader.ReadDouble();
            prj.NBasinRequirement = reader.ReadDouble();
            prj.TtotalBasinRequirement = reader.ReadDouble();

        }

        private static void Serialize(this BasinSizing prj, IMESSerializer writer)
        {
            // Only one sizing layout exists. The 18 values below must be read back in exactly this
            // order, or every later field and block shifts.
            const uint version = 1;
            writer.Write(version);

            writer.Write(prj.SettlingZoneDepthDry);
            writer.Write(prj.WidthDry);
            writer.Write(prj.LengthDry);
            writer.Write(prj.AverageSurfaceAreaDry);
            writer.Write(prj.txtL1Y1Dry);
            writer.Write(prj.txtL1W1Dry);
            writer.Write(prj.SettlingDepthwet);
            writer.Write(prj.WidthWet);
            writer.Write(prj.LengthWet);
            writer.Write(prj.txtL1Y1wet);
            writer.Write(prj.txtL1w1Wet);
            writer.Write(prj.SideSlope);
            writer.Write(prj.SedimentStorageDepthY2);
            writer.Write(prj.SedimentStorageZoneVolumeBasinSizing);
            writer.Write(prj.TopWidthBasinSizing);
            writer.Write(prj.TopLengthBasinSizing);
            writer.Write(prj.BottomWidthBasinSizing);
            writer.Write(prj.BottomLengthBasinSizing);

        }
        private static void Deserialize(this BasinSizing prj, IMESDeserializer reader)
        {
            // The version is read and dropped to move past it; every number is followed by the
            // same 18 values.
            reader.ReadUInt32();

            prj.SettlingZoneDepthDry = reader.ReadDouble();
            prj.WidthDry = reader.ReadDouble();
            prj.LengthDry = reader.ReadDouble();
            prj.AverageSurfaceAreaDry = reader.ReadDouble();
            prj.txtL1Y1Dry = reader.ReadDouble();
            prj.txtL1W1Dry = reader.ReadDouble();
            prj.SettlingDepthwet = reader.ReadDouble();
            prj.WidthWet = reader.ReadDouble();
            prj.LengthWet = reader.ReadDouble();
            prj.txtL1Y1wet = reader.ReadDouble();
            prj.txtL1w1Wet = reader.ReadDouble();
            prj.SideSlope = reader.ReadInt32();
            prj.SedimentStorageDepthY2 = reader.ReadDouble();
            prj.SedimentStorageZoneVolumeBasinSizing = reader.ReadDouble();
            prj.TopWidthBasinSizing = reader.ReadDouble();
            prj.TopLengthBasinSizing = reader.ReadDouble();
            prj.BottomWidthBasinSizing = reader.ReadDouble();
            prj.BottomLengthBasinSizing = reader.ReadDouble();

        }


        #region Outlet_LRMD

        /// <summary>
        /// Field-by-field version 1 outlet layout: 25 values in the exact order DeserializeVer1
        /// reads them back, with the Write overload chosen by each property's type.
        /// </summary>
        private static void SerializeVer1(OutletDesign prj, IMESSerializer writer)
        {

            writer.Write(prj.AverageSurfaceAreaOutletPipe);
            writer.Write(prj.OutletRiserDiameterOutletDesign);
            writer.Write(prj.OrificeAreaOutletDesign);
            writer.Write(prj.DiameterOfEachOrifice);
            writer.Write(prj.AreaOfEachOrificeOutletDesign);
            writer.Write(prj.NoOfOrifice);
            writer.Write(prj.NoOfOrificeHintOutletDesign);
            writer.Write(prj.ImperviousEmergencySpillway);
            writer.Write(prj.PerviousEmergencySpillway);
            writer.Write(prj.RCCImpv);  // convertible to enum
            writer.Write(prj.RCCPerv);  // convertible to enum
            // CustomCoeff sits between the two RCC values and the coefficients a to d. The reader
            // expects a boolean at this position.
            writer.Write(prj.CustomCoeff);
            writer.Write(prj.a);
            writer.Write(prj.b);
            writer.Write(prj.c);
            writer.Write(prj.d);
            // From here the order continues with rainfall intensity, the two C values, then peak
            // flow and discharge capacities before the spillway dimensions; the reader mirrors it
            // one for one.
            writer.Write(prj.RainfallIntensityEmergencySpillway);
            writer.Write(prj.CImperviousEmergencySpillway);
            writer.Write(prj.CPerviousEmergencySpillway);
            writer.Write(prj.ARIPeakFlowOutletDesign);
            writer.Write(prj.OutletRiserDischargeCapacityOutletDesign);
            writer.Write(prj.RequiredSpillwayDischargeCapacity);
            writer.Write(prj.SpillwayWidthOutletDesign);
            writer.Write(prj.SpillwayHeadOutletDesign);
            writer.Write(prj.SpillwayDischargeCapacityOutletDesign);

        }

        private static void Serialize(this OutletDesign prj, IMESSerializer writer)
        {
            // Version 2 tells Deserialize to use LegacySerialization.Read instead of the
            // field-by-field reader.
            const uint cVer = 2;
            writer.Write(cVer);
            // Legacy
            DALSARIO.MiTS.Common.Data.Serialization.LegacySerialization.Write(writer, prj);
        }

        /// <summary>
        /// Reads the 25 version 1 values by position. RCCImpv and RCCPerv come back through
        /// ReadEnum&lt;RCCValues&gt; and CustomCoeff as a boolean.
        /// </summary>
        private static void DeserializeVer1(OutletDesign prj, IMESDeserializer reader)
        {
            prj.AverageSurfaceAreaOutletPipe = reader.ReadDouble();
            prj.OutletRiserDiameterOutletDesign = reader.ReadInt32();
            prj.OrificeAreaOutletDesign = reader.ReadDouble();
            prj.DiameterOfEachOrifice = reader.ReadInt32();
            prj.AreaOfEachOrificeOutletDesign = reader.ReadDouble();
            prj.NoOfOrifice = reader.ReadInt32();
            prj.NoOfOrificeHintOutletDesign = reader.ReadInt32();
            prj.ImperviousEmergencySpillway = reader.ReadDouble();
            prj.PerviousEmergencySpillway = reader.ReadDouble();
            prj.RCCImpv = reader.ReadEnum<RCCValues>();  // convertible to enum
            prj.RCCPerv = reader.ReadEnum<RCCValues>();  // convertible to enum
            prj.CustomCoeff = reader.ReadBoolean();  // custom CCF
            prj.a = reader.ReadDouble();
            prj.b = reader.ReadDouble();
            prj.c = reader.ReadDouble();
            prj.d = reader.ReadDouble();
            prj.RainfallIntensityEmergencySpillway = reader.ReadDouble();
            prj.CImperviousEmergencySpillway = reader.ReadDouble();
            prj.CPerviousEmergencySpillway = reader.ReadDouble();
            prj.ARIPeakFlowOutletDesign = reader.ReadDouble();
            prj.OutletRiserDischargeCapacityOutletDesign = reader.ReadDouble();
            prj.RequiredSpillwayDischargeCapacity = reader.ReadDouble();
            prj.SpillwayWidthOutletDesign = reader.ReadDouble();
            prj.SpillwayHeadOutletDesign = reader.ReadDouble();
            prj.SpillwayDischargeCapacityOutletDesign = reader.ReadDouble();
        }

        private static void Deserialize(this OutletDesign prj, IMESDeserializer reader)
        {
            var version = reader.ReadUInt32();
            // Only 1 picks the field-by-field reader; 2 and every other value, including 0, go to
            // LegacySerialization.Read.
            if (version == 1)
                DeserializeVer1(prj, reader);
            else
            {
                DALSARIO.MiTS.Common.Data.Serialization.LegacySerialization.Read(reader, prj);
            }
        }

        #endregion
        
        public static void Serialize(this SedBasinProject prj, IMESSerializer writer)
        {
            // The constant 3 makes the switch always run SerializeVer3. The same number, written
            // first, lets Deserialize choose DeserializeVer3.
            const uint version = 3;
            writer.Write(version);
            switch (version)
            {

                case 1:
                    prj.SerializeVer1(writer);
                    break;
                case 2:
                    prj.SerializeVer2(writer);
                    break;
                case 3:
                    prj.SerializeVer3(writer);
                    break;
            }

        }

        /// <summary>
        /// Version 1 is Name, then the Requirement, Sizing and Outlet blocks, with no State or
        /// Location.
        /// </summary>
        private static void SerializeVer1(this SedBasinProject prj, IMESSerializer writer)
        {
            writer.Write(prj.Name);
            prj.Requirement.Serialize(writer);
            prj.Sizing.Serialize(writer);
            prj.Outlet.Serialize(writer);

        }

        /// <summary>
        /// Version 2 adds State and Location right after Name. The reader passes them to
        /// SetLocation before reading the parts.
        /// </summary>
        private static void SerializeVer2(this SedBasinProject prj, IMESSerializer writer)
        {
            writer.Write(prj.Name);
            writer.Write(prj.State);
            writer.Write(prj.Location);
            prj.Requirement.Serialize(writer);
            prj.Sizing.Serialize(writer);
            prj.Outlet.Serialize(writer);

        }

        /// <summary>
        /// Version 3 is the full version 2 layout with CatchAreaBasinRequirement and Type appended,
        /// so calling SerializeVer2 first produces the shared prefix.
        /// </summary>
        private static void SerializeVer3(this SedBasinProject prj, IMESSerializer writer)
        {
            prj.SerializeVer2(writer);
            writer.Write(prj.CatchAreaBasinRequirement);
            writer.Write(prj.Type);

        }
        
        public static void Deserialize(this SedBasinProject prj, IMESDeserializer reader)
        {
            // Only 1, 2 and 3 are accepted. An unknown number throws an Exception naming it before
            // any project field is changed.
            var version = reader.ReadUInt32();
            switch (version)
            {

                case 1:
                    prj.DeserializeVer1(reader);
                    break;
                case 2:
                    prj.DeserializeVer2(reader);
                    break;
                case 3:
                    prj.DeserializeVer3(reader);
                    break;
                default:
                    throw new Exception("Serialization version " + version + " is not implemented");
            }


        }

        private static void DeserializeVer3(this SedBasinProject prj, IMESDeserializer reader)
        {
            // Reuses the whole version 2 read, then reads the two values SerializeVer3 appended,
            // in the same order.
            prj.DeserializeVer2(reader);
            prj.CatchAreaBasinRequirement = reader.ReadDouble();
            prj.Type = reader.ReadEnum<PondCAD.Engine.BasinType>();

        }

        private static void DeserializeVer1(this SedBasinProject prj, IMESDeserializer reader)
        {
            // Version 1 data carries no State or Location, so those properties are left as they
            // are and SetLocation is not called.
            prj.Name = reader.ReadString();
            prj.Requirement.Deserialize(reader);
            prj.Sizing.Deserialize(reader);
            prj.Outlet.Deserialize(reader);

        }

        private static void DeserializeVer2(this SedBasinProject prj, IMESDeserializer reader)
        {
            prj.Name = reader.ReadString();
            prj.State = reader.ReadString();
            prj.Location = reader.ReadString();
            // SetLocation receives the State and Location just read, before any of the three parts
            // is deserialized.
            prj.SetLocation(prj.State, prj.Location);
            prj.Requirement.Deserialize(reader);
            prj.Sizing.Deserialize(reader);
            prj.Outlet.Deserialize(reader);

        }


    }

}
