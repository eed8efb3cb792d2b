/*
 * Holds water network group entries of type WaterRetNetworkGroupInfo with a sync mode that
 * defaults to Civil. ClearAndUpdate and deserialization both refill the entries in place.
 */
using DALSARIO.Library.Serialization;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;

namespace DALSARIO.Civil3DIntegrator.Data.Parameters
{
    public class WaterParameter : IUtilityParameter, IMESSerializable
    {
        public ObservableCollectionEx<WaterRetNetworkGroupInfo> NetworkGroupInfos { get; }

        public SyncMode Mode { get; set; }

        public void ClearAndUpdate(IEnumerable<INetworkGroupInfo> newItemSources)
        {
            NetworkGroupInfos.Clear();
            // Any item that is not a WaterRetNetworkGroupInfo makes the cast throw, after the old
            // entries have already been removed.
            NetworkGroupInfos.AddRange(newItemSources.Cast<WaterRetNetworkGroupInfo>());
        }

        public WaterParameter()
        {
            NetworkGroupInfos = new ObservableCollectionEx<WaterRetNetworkGroupInfo>();
            Mode = SyncMode.Civil;
        }

        #region Serialization
        /// <summary>
        /// Groups are written first and then the mode, matching the read order below.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(NetworkGroupInfos);
            writer.Write(Mode);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadListIntoCollection(NetworkGroupInfos);
            Mode = reader.ReadEnum<SyncMode>();
        }

        public uint Version => 1;

        /// <summary>
        /// The explicit interface member hands out this same collection as a base-typed sequence.
        /// </summary>
        IEnumerable<INetworkGroupInfo> IUtilityParameter.NetworkGroupInfos => NetworkGroupInfos;

        #endregion
    }
}
