/*
 * Declares a serializable holder of network group entries and a SyncMode, with a method that takes
 * a new sequence of entries.
 */
using DALSARIO.Library.Serialization;
using System.Collections.Generic;

namespace DALSARIO.Civil3DIntegrator.Data.Parameters
{
    public interface IUtilityParameter : IMESSerializable
    {
        IEnumerable<INetworkGroupInfo> NetworkGroupInfos { get; }
        SyncMode Mode { get; set; }
        void ClearAndUpdate(IEnumerable<INetworkGroupInfo> newItemSources);
    }
}
