/*
 * Writes and reads an MSMA2 sediment basin project and its three parts (Requirement, Sizing and
 * Outlet) through IMESSerializer and IMESDeserializer as a chain of version-tagged blocks. The
 * public Serialize and Deserialize on SedBasinProject_MSMA2 are the entry points. They handle the
 * project's own uint version and fields, then call the private extension methods for Requirement,
 * Sizing and Outlet in that fixed order. Each part starts with its own version number. Requirement
 * and Outlet now delegate their bodies to LegacySerialization, while their older version numbers
 * are still read field by field. Values are read back purely by position, so every reader must
 * follow exactly the order its writer used.
 */
using System;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Project;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Data.EntitiesSerialization
{
    public static class SedBasinProject2Serializer
    {
        // BasinRequirement_MSMA2
        #region BasinRequirement_MSMA2


        private static void Serialize(this BasinRequirement_MSMA2 prj, IMESSerializer writer)
        {
            // Version 3 marks the LegacySerialization body, which lets Deserialize tell it apart
            // from the older field-by-field layouts numbered 1 and 2.
            const uint version = 3;
            writer.Write(version);
            // Legacy
            DALSARIO.MiTS.Common.Data.Serialization.LegacySerialization.Write(writer, prj);
        }

        /// <summary>
        /// Reads the pre-3 layouts by position. Version 1 holds five doubles and stops at the early
        /// return. Version 2 adds four more, nine in all. Any other number below 3, such as 0, also
        /// reads all nine.
        /// </summary>
        private static void DeserializeVerLessThan3(this BasinRequirement_MSMA2 prj, IMESDeserializer reader, uint version)
        {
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

        private static void Deserialize(this BasinRequirement_MSMA2 prj, IMESDeserializer reader)
        {
            var version = reader.ReadUInt32();

            // Versions 1 and 2 go to the fixed field layout. Version 3 and anything higher are
            // handed to LegacySerialization.Read.
            if (version < 3)
            {
                prj.DeserializeVerLessThan3(reader, version);
            }
            else
            {   // Legacy
                DALSARIO.MiTS.Common.Data.Serialization.LegacySerialization.Read(reader, prj);
            }

        }

        #endregion

        //BasinSizing_MSMA2
        #region BasinSizing_MSMA2
        private static void Serialize(this BasinSizing_MSMA2 prj, IMESSerializer writer)
        {
            // BasinSizing_MSMA2 has a single layout, so this number is written for format
            // consistency and is not used to choose a reader.
            const uint version = 1;
            writer.Write(version);

            // These 18 values are read back in Deserialize in this same order. Adding, removing or
            // moving one here without the same change there shifts every later value, and also
            // every later block of the project.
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
        private static void Deserialize(this BasinSizing_MSMA2 prj, IMESDeserializer reader)
        {
            // The version is read only to move past it; every number is followed by the same
            // 18-value layout.
            var version = reader.ReadUInt32();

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
        #endregion BasinSizing_MSMA2

        #region Outlet_LRMD

        /// <summary>
        /// Reads the version 1 outlet layout in stored order. After the last field it calls
        /// CCFCorrection with the outlet's IDFCoefficient, OutletDesign_MSMA2.ari and
        /// parent.LocationIndex, which is why this reader takes the parent project.
        /// </summary>
        private static void DeserializeVer1(OutletDesign_MSMA2 prj, SedBasinProject_MSMA2 parent, IMESDeserializer reader)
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
            prj.RCCImpv = reader.ReadDouble();  // convertible to enum
            prj.RCCPerv = reader.ReadDouble();  // convertible to enum
            prj.RCCGraphTypePervText = reader.ReadString();
            prj.RCCGraphTypeImpText = reader.ReadString();
            // The flag and the four coefficients after it are read in stored order so the position
            // is right for RainfallIntensity and the fields that follow.
            var iCustom = reader.ReadBoolean ();  // custom CCF
            
            var iA = reader.ReadDouble();
            var iB = reader.ReadDouble();
            var iC = reader.ReadDouble();
            var iD = reader.ReadDouble();

            prj.RainfallIntensity = reader.ReadDouble();
            prj.CImperviousEmergencySpillway = reader.ReadDouble();
            prj.CPerviousEmergencySpillway = reader.ReadDouble();
            // Three stored doubles are read and dropped so that SpillwayWidthOutletDesign is read
            // from the correct position.
            reader.ReadDouble();
            reader.ReadDouble();
            reader.ReadDouble();
            prj.SpillwayWidthOutletDesign = reader.ReadDouble();
            prj.SpillwayHeadOutletDesign = reader.ReadDouble();
            prj.SpillwayDischargeCapacityOutletDesign = reader.ReadDouble();
            prj.WetOutletPipeEnabled = reader.ReadBoolean();
            // Correction
            CorrectionUtils.CCFCorrection(prj.IDFCoefficient, OutletDesign_MSMA2.ari, parent.LocationIndex);
        }

        private static void Serialize(this OutletDesign_MSMA2 prj, IMESSerializer writer)
        {
            // Version 2 means the LegacySerialization body; only a version 1 block is read field
            // by field.
            const uint cVer = 2;
            writer.Write(cVer);
            // Legacy
            DALSARIO.MiTS.Common.Data.Serialization.LegacySerialization.Write(writer, prj);
        }

        private static void Deserialize(this OutletDesign_MSMA2 prj, SedBasinProject_MSMA2 parent, IMESDeserializer reader)
        {
            var version = reader.ReadUInt32();
            // Only 1 selects the field-by-field reader; 2 and every other value, including 0, go
            // to LegacySerialization.Read.
            if (version == 1)
                DeserializeVer1(prj, parent, reader);
            else
            {
                DALSARIO.MiTS.Common.Data.Serialization.LegacySerialization.Read(reader, prj);
            }
        }

        #endregion

        //SedBasinProject_MSMA2
        #region SedBasinProject_MSMA2
        public static void Serialize(this SedBasinProject_MSMA2 prj, IMESSerializer writer)
        {
            // With version fixed at 3 the switch always runs SerializeVer3. The number written
            // first is what Deserialize uses to pick the matching reader.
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

        public static void Deserialize(this SedBasinProject_MSMA2 prj, IMESDeserializer reader)
        {
            // Versions 1 to 3 each have a reader. Any other value, including 0, reaches the
            // default case and throws with the number in the message before any project field is
            // set.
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
                    throw new Exception("Serialization version " + version + " not found");
            }


        }

        /// <summary>
        /// Version 2 layout is Name, State and Location, then the Requirement, Sizing and Outlet
        /// blocks, each carrying its own version.
        /// </summary>
        private static void SerializeVer2(this SedBasinProject_MSMA2 prj, IMESSerializer writer)
        {
            writer.Write(prj.Name);
            writer.Write(prj.State);
            writer.Write(prj.Location);
            prj.Requirement.Serialize(writer);
            prj.Sizing.Serialize(writer);
            prj.Outlet.Serialize(writer);

        }

        /// <summary>
        /// Version 3 is the whole version 2 layout followed by CatchAreaBasinRequirement and Type.
        /// Because of this, DeserializeVer3 can reuse DeserializeVer2 and then read the two
        /// trailing values.
        /// </summary>
        private static void SerializeVer3(this SedBasinProject_MSMA2 prj, IMESSerializer writer)
        {
            prj.SerializeVer2(writer);
            writer.Write(prj.CatchAreaBasinRequirement);
            writer.Write(prj.Type);

        }

        /// <summary>
        /// Version 1 has only Name before the three part blocks, with no State or Location.
        /// </summary>
        private static void SerializeVer1(this SedBasinProject_MSMA2 prj, IMESSerializer writer)
        {
            writer.Write(prj.Name);
            prj.Requirement.Serialize(writer);
            prj.Sizing.Serialize(writer);
            prj.Outlet.Serialize(writer);

        }

        /// <summary>
        /// Version 1 data carries no State or Location, so SetLocation is not called here. The
        /// outlet reader therefore sees whatever LocationIndex prj already holds.
        /// </summary>
        private static void DeserializeVer1(this SedBasinProject_MSMA2 prj, IMESDeserializer reader)
        {
            prj.Name = reader.ReadString();
            prj.Requirement.Deserialize(reader);
            prj.Sizing.Deserialize(reader);
            prj.Outlet.Deserialize(prj,reader);

        }

        private static void DeserializeVer2(this SedBasinProject_MSMA2 prj, IMESDeserializer reader)
        {
            prj.Name = reader.ReadString();
            prj.State = reader.ReadString();
            prj.Location = reader.ReadString();
            // SetLocation runs after State and Location are read and before Outlet.Deserialize,
            // which on a version 1 outlet reads parent.LocationIndex.
            prj.SetLocation(prj.State,prj.Location);
            prj.Requirement.Deserialize(reader);
            prj.Sizing.Deserialize(reader);
            prj.Outlet.Deserialize(prj, reader);

        }

        private static void DeserializeVer3(this SedBasinProject_MSMA2 prj, IMESDeserializer reader)
        {
            prj.DeserializeVer2(reader);
            prj.CatchAreaBasinRequirement = reader.ReadDouble();
            // Type must come after CatchAreaBasinRequirement, the order in which SerializeVer3
            // writes them.
            prj.Type = reader.ReadEnum<BasinType>();

        }
        #endregion




    }

}
