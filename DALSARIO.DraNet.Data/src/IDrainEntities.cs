/*
 * Gives access to a drain network's live collections: drains, nodes and catchments as observable
 * collections, plus a polygon network monitor over the catchments. Only getters are declared, so
 * callers work on the contents rather than replacing the collections.
 */
namespace DALSARIO.DraNet.Data
{
    using DALSARIO.Library.Mvvm.DataStructures;
    using DALSARIO.MiTS.Common.Data.ChangeMonitors;
    using DALSARIO.MiTS.Common.Data;
    using DALSARIO.MiTS.Common.Data.Parameters;
    using DALSARIO.Networks.Data;
    using DALSARIO.NodeBranchCompute.Data;
    using DALSARIO.DraNet.Data.Parameters;

    public interface IDrainEntities
    {
        ObservableCollectionEx<Drain> Drains { get; }
        ObservableCollectionEx<INode> Nodes { get; }
        ObservableCollectionEx<Catchment> Catchments { get; }
        PolygonNetworkMonitor<Catchment> CatchmentMonitor { get; }
    }
}
