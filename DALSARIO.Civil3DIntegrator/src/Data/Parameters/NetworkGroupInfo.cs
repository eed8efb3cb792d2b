/*
 * Holds one network group's link between a DALSARIO running network name and Civil 3D references,
 * plus an observable list of pipe mappings of type T. Serialize writes the fields in a fixed
 * order, and Deserialize reads them back in that same order for version 4 and above. Versions up
 * to 3 go through a helper that reads the older layouts. ResetHandle blanks only the Civil 3D
 * references.
 */
using DALSARIO.Library.Serialization;
using System;
using System.Collections.ObjectModel;

namespace DALSARIO.Civil3DIntegrator.Data.Parameters
{
    public class NetworkGroupInfo<T> : INetworkGroupInfo, IMESSerializable where T : PipeMapping
    {
        public ObservableCollection<T> PipeMaterialMapping { get; }

        #region DALSARIO / Civil 3D Variables

        /// <summary>
        /// (Drain/Sewage) DALSARIO Running Network Object Name
        /// </summary>
        public string DALSARIORunningNetwork { get; set; }

        /// <summary>
        /// Object ID of the Civil 3D Data Shortcut
        /// </summary>
        public EntityC3DInfo Civil3DNetwork { get; set; }

        #endregion

        public bool SyncMaterialCoefficient { get; set; }

        /// <summary>
        /// Clears the stored Civil 3D references so that stale handles are not reused;
        /// DALSARIORunningNetwork and the pipe mappings are left as they are.
        /// </summary>
        public void ResetHandle()
        {
            Civil3DNetwork = EntityC3DInfo.Default;
            StructurePartFamilyDefault = EntityC3DInfo.Default;
            StructurePartSizeDefault = EntityC3DInfo.Default;
        }

        public EntityC3DInfo StructurePartFamilyDefault { get; set; }
        public EntityC3DInfo StructurePartSizeDefault { get; set; }

        /// <summary>
        /// Layout number of the current Serialize order. Deserialize reads version 4 and above with
        /// this layout and versions up to 3 with the older ones.
        /// </summary>
        public uint Version => 4;

        public NetworkGroupInfo()
        {
            PipeMaterialMapping = new ObservableCollection<T>();
            DALSARIORunningNetwork = String.Empty;
            Civil3DNetwork = EntityC3DInfo.Default;
        }

        /// <summary>
        /// The write order must match the version 4 branch of Deserialize field for field, or every
        /// saved file is read back shifted.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Civil3DNetwork);
            writer.Write(SyncMaterialCoefficient);
            writer.Write(PipeMaterialMapping);
            writer.Write(StructurePartFamilyDefault);
            writer.Write(StructurePartSizeDefault);
            writer.Write(DALSARIORunningNetwork);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            if (version <= 3)
            {
                DeserializeVerLessThan3(reader, version);
            }
            else
            {
                Civil3DNetwork = reader.ReadObject<EntityC3DInfo>();
                SyncMaterialCoefficient = reader.ReadBoolean();
                reader.ReadListIntoCollection(PipeMaterialMapping);
                StructurePartFamilyDefault = reader.ReadObject<EntityC3DInfo>();
                StructurePartSizeDefault = reader.ReadObject<EntityC3DInfo>();
                DALSARIORunningNetwork = reader.ReadString();
            }
        }

        /// <summary>
        /// Reads layouts 1 to 3, each a prefix of the next. Version 1 stops after the pipe
        /// mappings, version 2 adds the two structure part defaults, and version 3 adds the running
        /// network name.
        /// </summary>
        private void DeserializeVerLessThan3(IMESDeserializer reader, uint version)
        {
            Civil3DNetwork = reader.ReadObject<EntityC3DInfo>();
            SyncMaterialCoefficient = reader.ReadBoolean();
            // Older layouts stored a sync mode here. It is read only to move past it in the
            // stream, and its value is dropped.
            reader.ReadEnum<SyncMode>();
            reader.ReadListIntoCollection(PipeMaterialMapping);
            // Traced for version 2: network, flag, skipped mode, mappings and both structure
            // defaults are read, and the name keeps its empty constructor value.
            if (version == 1) return;
            StructurePartFamilyDefault = reader.ReadObject<EntityC3DInfo>();
            StructurePartSizeDefault = reader.ReadObject<EntityC3DInfo>();
            if (version == 2) return;
            DALSARIORunningNetwork = reader.ReadString();
        }
    }
}
