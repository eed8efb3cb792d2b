/*
 * Stores the surface mapping list and writes and reads it as a single collection.
 */
using DALSARIO.Library.Serialization;
using System;
using System.Collections.ObjectModel;

namespace DALSARIO.Civil3DIntegrator.Data.Parameters
{
    /// <summary>
    /// Represents surface mappings of MiTS recognized types of surface to Civil 3D.
    /// </summary>
    public class SurfaceSyncSetting : IMESSerializable ,ICivilEntitySync
    {
        public ObservableCollection<SurfaceMapping> SurfaceMappings { get; }


        public SurfaceSyncSetting()
        {
            SurfaceMappings = new ObservableCollection<SurfaceMapping>();
        }


        public void Serialize(IMESSerializer writer)
        {
            writer.Write(SurfaceMappings);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // Version 1 files held only a sync mode, which is read here just to skip it, so the
            // mapping list stays empty.
            if (version == 1)
            {
                reader.ReadEnum<SyncMode>();
            }
            else
            {
                reader.ReadListIntoCollection(SurfaceMappings);
            }
        }

        /// <summary>
        /// Layout 2 is the first that stores the mapping list.
        /// </summary>
        public uint Version => 2;
    }
}
