/*
 * Gathers all integration settings: the project path; drainage, sewer and water network
 * parameters; limits; CAD settings; and surface and platform mappings. The constructor creates
 * each sub-object once, and because those properties are get-only, Deserialize fills the existing
 * instances in place. Save writes the whole tree to a file through the serializer returned by
 * SerializerInitializer.Init.
 */
using DALSARIO.Library.Serialization;
using System;

namespace DALSARIO.Civil3DIntegrator.Data.Parameters
{
    public class ParamSettings : IMESSerializable
    {
        public ParamSettings()
        {
            DrainageNetworks = new DrainParameter();
            SewageNetworks = new SewerParameter();
            WaterNetworks = new WaterParameter();
            Limits = new Limits();
            CADSettings = new CADSettings();
            SurfaceSync = new SurfaceSyncSetting();
            PlatformMapping = new PlatformMapping();
        }

        public string MiTSProjectVersion { get; set; }

        public string MiTSProjectPath { get; set; }

        public DrainParameter DrainageNetworks { get; }

        public SewerParameter SewageNetworks { get; }

        public WaterParameter WaterNetworks { get; }

        public Limits Limits { get; }

        public CADSettings CADSettings { get; }
        public SurfaceSyncSetting SurfaceSync { get; }
        public PlatformMapping PlatformMapping { get; }

        /// <summary>
        /// Current layout number. Deserialize handles versions up to 2 with the single-mapping
        /// layout.
        /// </summary>
        public uint Version => 3;

        public void LoadDefault()
        {
        }

        public void Save(string newFilePath)
        {
            SerializerInitializer.Init().Write(this, newFilePath);
        }

        /// <summary>
        /// The order must match the version 3 branch of Deserialize. MiTSProjectVersion is not
        /// written.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(MiTSProjectPath);
            writer.Write(DrainageNetworks);
            writer.Write(SewageNetworks);
            writer.Write(WaterNetworks);
            writer.Write(Limits);
            writer.Write(CADSettings);
            writer.Write(SurfaceSync);
            writer.Write(PlatformMapping);
        }


        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // Versions 1 and 2 stored one mapping per network type instead of a parameter object.
            // Each mapping is read into a new group object and added to the matching network
            // collection.
            if (version <= 2)
            {
                MiTSProjectPath = reader.ReadString();
                NetworkGroupInfo<DrainPipeMapping> mappingD = new NetworkGroupInfo<DrainPipeMapping>();
                reader.ReadObject(mappingD);
                DrainageNetworks.NetworkGroupInfos.Add(mappingD);
                NetworkGroupInfo<PipeMapping> mappingS = new NetworkGroupInfo<PipeMapping>();
                reader.ReadObject(mappingS);
                SewageNetworks.NetworkGroupInfos.Add(mappingS);
                WaterRetNetworkGroupInfo mappingW = new WaterRetNetworkGroupInfo();
                reader.ReadObject(mappingW);
                WaterNetworks.NetworkGroupInfos.Add(mappingW);
                reader.ReadObject(Limits);
                reader.ReadObject(CADSettings);
                reader.ReadObject(SurfaceSync);
                // Version 1 files end after the surface settings, so the platform mapping keeps
                // its constructor state.
                if (version == 1) return;
                reader.ReadObject(PlatformMapping);
            }
            else
            {
                // Version 3 and above read each network parameter object whole, in the same order
                // Serialize writes them.
                MiTSProjectPath = reader.ReadString();
                reader.ReadObject(DrainageNetworks);
                reader.ReadObject(SewageNetworks);
                reader.ReadObject(WaterNetworks);
                reader.ReadObject(Limits);
                reader.ReadObject(CADSettings);
                reader.ReadObject(SurfaceSync);
                reader.ReadObject(PlatformMapping);


            }
        }
    }
}
