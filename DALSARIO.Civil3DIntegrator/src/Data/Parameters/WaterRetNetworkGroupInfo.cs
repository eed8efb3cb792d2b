/*
 * Holds the network group record for water networks. It links a running network name to a Civil 3D
 * network and a selected fitting, with a material coefficient flag, and has no pipe mapping list.
 * It follows the same versioned pattern as the generic group: version 3 and above read the fields
 * in Serialize order. Older versions go through a helper whose layouts are prefixes of one
 * another.
 */
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Library.Serialization;
using System;

namespace DALSARIO.Civil3DIntegrator.Data.Parameters
{
    public class WaterRetNetworkGroupInfo : IMESSerializable, INetworkGroupInfo
    {

        /// <summary>
        /// DALSARIO Running Network Object Name
        /// </summary>
        public string DALSARIORunningNetwork { get; set; }

        /// <summary>
        /// Object ID of the Civil 3D Data Shortcut
        /// </summary>
        public EntityC3DInfo Civil3DNetwork { get; set; }

        public EntityC3DInfo SelectedFitting { get; set; }
        public bool SyncMaterialCoefficient { get; set; }

        /// <summary>
        /// Blanks both Civil 3D references and keeps the running network name and the flag.
        /// </summary>
        public void ResetHandle()
        {
            Civil3DNetwork = EntityC3DInfo.Default;
            SelectedFitting = EntityC3DInfo.Default;
        }

        public uint Version => 3;
        /// <summary>
        /// Only the name is set here; the network and fitting references get values from
        /// Deserialize or ResetHandle.
        /// </summary>
        public WaterRetNetworkGroupInfo() {
            DALSARIORunningNetwork = String.Empty;
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            if (version <= 2)
            {
                DeserializeLessThan3(reader, version);
            }
            else
            {
                Civil3DNetwork = reader.ReadObject<EntityC3DInfo>();
                SyncMaterialCoefficient = reader.ReadBoolean();
                SelectedFitting = reader.ReadObject<EntityC3DInfo>();
                DALSARIORunningNetwork = reader.ReadString();
            }
        }

        /// <summary>
        /// Version 1 ends after the skipped sync mode, version 2 adds the selected fitting, and
        /// version 3 adds the name.
        /// </summary>
        private void DeserializeLessThan3(IMESDeserializer reader, uint version) {
            Civil3DNetwork = reader.ReadObject<EntityC3DInfo>();
            SyncMaterialCoefficient = reader.ReadBoolean();
            // The stored sync mode is read only to advance the stream, and its value is discarded.
            reader.ReadEnum<SyncMode>();
            if (version == 1) return ;
            SelectedFitting = reader.ReadObject<EntityC3DInfo>();
            if (version == 2) return;
            DALSARIORunningNetwork = reader.ReadString();
        }



        /// <summary>
        /// The order must match the version 3 branch of Deserialize.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Civil3DNetwork);
            writer.Write(SyncMaterialCoefficient);
            writer.Write(SelectedFitting);
            writer.Write(DALSARIORunningNetwork);
        }
    }
}
