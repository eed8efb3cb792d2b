/*
 * Holds the drain networks' group entries and a sync mode that defaults to Civil, and exposes the
 * entries to IUtilityParameter as a base-typed sequence. The collection is created once and never
 * replaced, so both deserialization and ClearAndUpdate refill it in place.
 */
using DALSARIO.Library.Serialization;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;

namespace DALSARIO.Civil3DIntegrator.Data.Parameters
{
    public class DrainParameter : IUtilityParameter, IMESSerializable
    {
        public ObservableCollectionEx<NetworkGroupInfo<DrainPipeMapping>> NetworkGroupInfos { get; }

        public SyncMode Mode { get; set; }

        public void ClearAndUpdate(IEnumerable<INetworkGroupInfo> newItemSources)
        {
            NetworkGroupInfos.Clear();
            // Each incoming item must be a NetworkGroupInfo<DrainPipeMapping> or the cast throws,
            // and by then the old entries have already been cleared.
            NetworkGroupInfos.AddRange(newItemSources.Cast<NetworkGroupInfo<DrainPipeMapping>>());
        }
        public DrainParameter()
        {
            NetworkGroupInfos = new ObservableCollectionEx<NetworkGroupInfo<DrainPipeMapping>>();
            Mode = SyncMode.Civil;
        }

        #region Serialization
        /// <summary>
        /// Mode is written before the groups here, unlike in the sewer and water parameters;
        /// Deserialize reads in the same order.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Mode);
            writer.Write(NetworkGroupInfos);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Mode = reader.ReadEnum<SyncMode>();
            reader.ReadListIntoCollection(NetworkGroupInfos);
        }

        public uint Version => 1;
        IEnumerable<INetworkGroupInfo> IUtilityParameter.NetworkGroupInfos => NetworkGroupInfos;

        #endregion
    }
}
