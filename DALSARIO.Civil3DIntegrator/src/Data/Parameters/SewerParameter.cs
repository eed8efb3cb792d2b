/*
 * Holds the sewer networks' group entries, typed with the base PipeMapping, and a sync mode that
 * defaults to Civil, and exposes the entries to IUtilityParameter as a plain sequence.
 */
using DALSARIO.Library.Serialization;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;

namespace DALSARIO.Civil3DIntegrator.Data.Parameters
{
    public class SewerParameter:IUtilityParameter, IMESSerializable 
    {
        public ObservableCollectionEx<NetworkGroupInfo<PipeMapping>> NetworkGroupInfos { get; }

        public SyncMode Mode { get; set; }

        public void ClearAndUpdate(IEnumerable<INetworkGroupInfo> newItemSources)
        {
            NetworkGroupInfos.Clear();
            // Every incoming item must be a NetworkGroupInfo<PipeMapping>, or the cast throws
            // after the collection has already been cleared.
            NetworkGroupInfos.AddRange(newItemSources.Cast<NetworkGroupInfo<PipeMapping>>());
        }
        public SewerParameter()
        {
            NetworkGroupInfos = new ObservableCollectionEx<NetworkGroupInfo<PipeMapping>>();
            Mode = SyncMode.Civil;
        }

        #region Serialization
        /// <summary>
        /// The groups are written before the mode, and Deserialize reads them in that order into
        /// the existing collection.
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

        IEnumerable<INetworkGroupInfo> IUtilityParameter.NetworkGroupInfos => NetworkGroupInfos;

        #endregion
    }
}
