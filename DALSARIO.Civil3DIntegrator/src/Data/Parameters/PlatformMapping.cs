/*
 * Stores the platform sync settings: a mode defaulting to CAD, a sync type defaulting to all
 * surfaces, a surface reference, and an area tolerance defaulting to 1.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Civil3DIntegrator.Data.Parameters
{
    public class PlatformMapping : IMESSerializable
    {
        public SyncMode Mode { get; set; }

        public PlatformSyncType PlatformSyncType { get; set; }

        public EntityC3DInfo C3DPlatformSurface { get; set; }
        public double PlatformAreaTolerance { get; set; }

        public PlatformMapping()
        {
            Mode = SyncMode.CAD;
            PlatformSyncType = PlatformSyncType.AllSurfaces;
            C3DPlatformSurface = new EntityC3DInfo();
            PlatformAreaTolerance = 1;
        }

        #region Serialization
        /// <summary>
        /// The versioned reader below depends on this field order, so any new field has to be
        /// appended at the end along with a version bump.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Mode);
            writer.Write(C3DPlatformSurface);
            writer.Write(PlatformSyncType);
            writer.Write(PlatformAreaTolerance);
        }

        /// <summary>
        /// Reads only as many fields as the stored version has. For example, version 2 data yields
        /// Mode and C3DPlatformSurface and leaves the sync type and tolerance at their constructor
        /// defaults.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Mode = reader.ReadEnum<SyncMode>();
            if (version == 1) return;
            C3DPlatformSurface = reader.ReadObject<EntityC3DInfo>();
            if (version == 2) return;
            PlatformSyncType = reader.ReadEnum<PlatformSyncType>();
            if (version == 3) return;
            PlatformAreaTolerance = reader.ReadDouble();
        }

        public uint Version => 4;
        #endregion
    }
}
