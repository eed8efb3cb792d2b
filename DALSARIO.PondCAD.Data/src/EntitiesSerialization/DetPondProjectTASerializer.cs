/*
 * Saves and restores a detention-pond project as a versioned binary stream. Saving writes version
 * 2 and then hands the whole project to LegacySerialization. Loading reads the version first:
 * version 1 takes a hand-written path that fills the top-level settings and then the ARI provider,
 * pre-development, post-development and pond-sizing parts in a fixed order, each reading its own
 * leading version number. Any other version goes to LegacySerialization.Read. The reader has no
 * field names, so every read must match the byte order of the stream exactly.
 */
namespace DALSARIO.PondCAD.Data.EntitiesSerialization
{
    using DALSARIO.Library.Serialization;
    using DALSARIO.MiTS.Common.Data.Serialization;
    using DALSARIO.Parameters;
    using DALSARIO.PondCAD.Engine;
    using DALSARIO.PondCAD.Project;

    internal static class DetPondProjectTASerializer
    {
        /// <summary>
        /// The version goes first so that Deserialize can choose between the version-1 reader and
        /// LegacySerialization.Read.
        /// </summary>
        public static void Serialize(this DetPondProject prj, IMESSerializer writer)
        {
            const uint ver = 2;
            writer.Write(ver);
            LegacySerialization.Write(writer, prj);
        }
        /// <summary>
        /// Reads the version-1 layout after the version number has already been consumed. Values
        /// the project no longer keeps are still read and dropped so that the fields after them
        /// stay aligned.
        /// </summary>
        private static void DeserializeVer1(DetPondProject prj, IMESDeserializer reader)
        {
            prj.Name = reader.ReadString();
            prj.GraphShowPoint = reader.DeserializeBoolArray();
            prj.GraphShowValue = reader.DeserializeBoolArray();
            prj.ProjectProgress = reader.ReadEnum<ProjectStateEnum>();
            prj.State = reader.ReadString();
            prj.Location = reader.ReadString();
            // SetLocation runs only after both State and Location have been read, because it takes
            // both values.
            prj.SetLocation(prj.State, prj.Location, true);
            prj.CatchmentArea = reader.ReadDouble();
            prj.RainfallDepth = reader.ReadDouble();
            // This double and the next boolean are read only to skip them.
            reader.ReadDouble();
            reader.ReadBoolean();
            prj.Fd = reader.ReadDouble();
            reader.ReadBoolean();
            prj.ARIMinor = reader.ReadEnum<ARIValues>();
            prj.ARIMajor = reader.ReadEnum<ARIValues>();
            // The four sub-parts follow the scalar fields in this fixed order, and each one reads
            // its own version number.
            prj.ARI_FCProvider.Deserialize(reader);
            prj.PreDev.Deserialize(reader);
            prj.PostDev.Deserialize(reader);
            prj.PondSizing.Deserialize(reader);
        }
        /// <summary>
        /// Only version 1 takes the hand-written path. Version 2, which is what Serialize writes,
        /// and any other number go to LegacySerialization.Read.
        /// </summary>
        public static void Deserialize(this DetPondProject prj, IMESDeserializer reader)
        {
            const uint verOld = 1;
            var ver = reader.ReadUInt32();
            if (ver == verOld)
            {
                DeserializeVer1(prj, reader);
            }
            else
            {
                LegacySerialization.Read(reader, prj);
            }
        }
        /// <summary>
        /// Keeps the version because a version-1 stream stops before WaterStartingLevel.
        /// </summary>
        private static void Deserialize(this DetPondSizingDevelopment prj, IMESDeserializer reader)
        {
            var ver = reader.ReadUInt32();
            prj.CurrentAreaProvider = reader.ReadEnum<PondDetailingType>();
            prj.areaProviders.Deserialize(reader);
            prj.PriOutlet_HMinor = reader.ReadDouble();
            prj.PriOutlet_CdMinor = reader.ReadDouble();
            prj.minorOrificeType = reader.ReadEnum<OrificeType>();
            prj.PriOutlet_OrificeWidthMinor = reader.ReadInt32();
            prj.PriOutlet_OrificeDepthMinor = reader.ReadInt32();
            prj.PriOutlet_OrificeDiaMinor = reader.ReadInt32();
            prj.PriOutlet_OrificeCountMinor = reader.ReadInt32();
            prj.PriOutlet_HMajor = reader.ReadDouble();
            prj.PriOutlet_CdMajor = reader.ReadDouble();
            prj.majorOrificeType = reader.ReadEnum<OrificeType>();
            prj.PriOutlet_OrificeWidthMajor = reader.ReadInt32();
            prj.PriOutlet_OrificeDepthMajor = reader.ReadInt32();
            prj.PriOutlet_OrificeDiaMajor = reader.ReadInt32();
            prj.PriOutlet_OrificeCountMajor = reader.ReadInt32();
            prj.SecOutlet_BaseWeir = reader.ReadDouble();
            prj.SecOutlet_H = reader.ReadDouble();
            // _isDeserializing is set to true only while SecOutlet_ARI is assigned and is cleared
            // right after, so every other property here is set with the flag false.
            prj._isDeserializing = true;
            prj.SecOutlet_ARI = reader.ReadEnum<ARIValues>();
            prj._isDeserializing = false;
            prj.DesignPrimaryOutletMajor = reader.ReadBoolean();
            prj.ARIMinorBasinOutflow = reader.ReadEnum<ARIValues>();
            // These five values (int, int, double, double, int) are read and dropped to reach the
            // version-dependent tail.
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadDouble();
            reader.ReadDouble();
            reader.ReadInt32();
            const uint verOld = 1;
            // With version 1 the method returns here and WaterStartingLevel keeps its current
            // value. Later versions append that one double.
            if (ver == verOld)
            {
                return;
            }
            prj.WaterStartingLevel = reader.ReadDouble();
        }
        private static void Deserialize(this DetPondPostDevelopment prj, IMESDeserializer reader)
        {
            // The version is read and not checked, so this part has a single fixed layout.
            reader.ReadUInt32();
            prj.OverlandFlowPathLength = reader.ReadDouble();
            prj.OverlandSurfaceSlope = reader.ReadDouble();
            prj.ManningRoughness = reader.ReadDouble();
            prj.DrainageLength = reader.ReadDouble();
            prj.DrainVelocity = reader.ReadDouble();
            prj._roundedTc = reader.ReadDouble();
            // Three doubles are skipped to stay aligned with the stream.
            reader.ReadDouble();
            reader.ReadDouble();
            reader.ReadDouble();
            prj.NetworkSlopeIsZero = reader.ReadBoolean();
            prj.isL1MitsModified = reader.ReadBoolean();
            // The list is present only when this flag is true; otherwise checkedList is left as it
            // was.
            if (reader.ReadBoolean())
            {
                prj.checkedList = reader.DeserializeIntList();
            }
            // The sub-catchment provider is always the last item in this part.
            prj.SubAreaProvider = PCSerializerMSMA1Helper.DeserializeSubCatchmentAreaProvider(reader);
        }
        private static void Deserialize(this DetPondPreDevelopment prj, IMESDeserializer reader)
        {
            // The version is read and ignored; one double after _roundedTc is skipped.
            reader.ReadUInt32();
            prj.FlowPathLength = reader.ReadDouble();
            prj.FlowPathSlope = reader.ReadDouble();
            prj._roundedTc = reader.ReadDouble();
            reader.ReadDouble();
            prj.SubAreaProvider = PCSerializerMSMA1Helper.DeserializeSubCatchmentAreaProvider(reader);
        }
    }
}
